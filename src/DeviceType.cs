/*
 * Kinds of device a payment comes from. Numbering starts at 1, so default(DeviceType), zero,
 * matches no member.
 */
namespace BraneLia.BillIt
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("B1F0D54C-34F7-4E27-AA99-72F5A6C76BEE"), ComVisible(true)]
	public enum DeviceType
	{
		Unknown = 1,
		UnattendedTerminal,
		SelfServiceTerminal,
		ElectronicCashRegister,
		PersonalComputerBasedTerminal,
		AirPay,
		WirelessPOS,
		Website,
		DialTerminal,
		VirtualTerminal,
	}
}
