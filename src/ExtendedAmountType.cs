/*
 * Kinds of extra charge on an amount; Unknown, zero, means unset.
 */
namespace BraneLia.BillIt
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("4D960083-4003-4A87-B2E7-2F459B990B9E"), ComVisible(true)]
	public enum ExtendedAmountType
	{
		Unknown = 0,
		Tax,
		Freight,
		Duty,
	}
}
