/*
 * Customer kinds, business or individual; zero, Unknown, means unset.
 */
namespace BraneLia.BillIt
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("2D9CE1BD-4FA2-4D4E-962F-820D281B5700"), ComVisible(true)]
	public enum CustomerType
	{
		Unknown = 0,
		Business,
		Individual,
	}
}
