/*
 * Bank account kinds for a subscription; Unknown, zero, is the unset default.
 */
namespace BraneLia.BillIt
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("8F9DE78F-23B8-4D6C-AFAB-FCF32A966C84"), ComVisible(true)]
	public enum BankAccountType
	{
		Unknown = 0,
		Checking,
		BusinessChecking, 
		Savings,
	}
}
