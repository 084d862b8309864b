/*
 * eCheck types stored on a subscription; Unknown, zero, is the default Subscription.ECheckType
 * passes to its helper. Three members are marked obsolete.
 */
namespace BraneLia.BillIt
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("9615E4D2-6945-47D9-B506-146D5E9F72A3"), ComVisible(true)]
	public enum ECheckType
	{
		Unknown = 0,
		CCD,
		PPD,
		[Obsolete("The TEL value is no longer supported by Authorize.net's ARB service")]
		TEL,
		WEB,
		[Obsolete("The ARC value is no longer supported by Authorize.net's ARB service")]
		ARC,
		[Obsolete("The BOC value is no longer supported by Authorize.net's ARB service")]
		BOC,
	}
}
