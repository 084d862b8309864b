/*
 * Options for emailing the customer; zero, UseGatewayDefault, defers to the gateway's own setting.
 */
namespace BraneLia.BillIt
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("EED3F6DF-7053-42F1-8673-0BE44E79DA7A"), ComVisible(true)]
	public enum CustomerNotifyOption
	{
		UseGatewayDefault = 0,
		SendEmail = 1,
		DoNotSendEmail = 2,
	}
}
