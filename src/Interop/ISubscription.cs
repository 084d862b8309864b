/*
 * Declares the COM-facing contract for a recurring subscription request, so late-bound scripting
 * clients can read fixed context (parent, credentials, request type and text, test mode, last
 * response), set schedule, amounts, card or bank details, order and customer fields, and then call
 * Submit for an IResponse. Bill-to and ship-to addresses are exposed as objects to fill in place.
 */
using System;

namespace BraneLia.BillIt.Interop {
	/// <summary>
	/// Exposed as dispatch-only, so clients bind to members by name at run time; the GUID
	/// identifies the interface to registered clients, so changing it breaks them.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	[System.Runtime.InteropServices.Guid("F53DC74C-3BBC-499D-8B60-77C407E098BE")]
	public interface ISubscription
	{
		//Properties
		IBillIt Parent
		{
			get;
		}

		string RequestText
		{
			get;
		}

		IResponse Response
		{
			get;
		}

		bool TestMode
		{
			get;
		}

		string GatewayUrl
		{
			get;
			set;
		}

		int RequestType
		{
			get;
		}

		string MerchantId
		{
			get;
		}

		string TransactionKey
		{
			get;
		}

		string ReferenceId
		{
			get;
			set;
		}

		string SubscriptionId
		{
			get;
			set;
		}
		
		string Name
		{
			get;
			set;
		}
		
		int IntervalUnit
		{
			get;
			set;
		}
		
		int IntervalLength
		{
			get;
			set;
		}
		
		System.DateTime StartDate
		{
			get;
			set;
		}
		
		int TotalOccurrences
		{
			get;
			set;
		}
		
		int TrialOccurrences
		{
			get;
			set;
		}

		decimal Amount
		{
			// Currency marshaling hands COM clients the OLE CURRENCY type, a 64-bit integer scaled
			// by 10,000, so amounts keep four decimal places and values beyond its range can't be
			// passed.
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
			get;
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
			set;
		}

		decimal TrialAmount
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
			get;
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
			set;
		}
		
		string CreditCardNumber
		{
			get;
			set;
		}
		
		System.DateTime CreditCardExpiration
		{
			get;
			set;
		}
		
		int BankAccountType
		{
			get;
			set;
		}
		
		string BankRoutingNumber
		{
			get;
			set;
		}
		
		string BankAccountNumber
		{
			get;
			set;
		}
		
		string BankNameOnAccount
		{
			get;
			set;
		}
		
		string BankName
		{
			get;
			set;
		}
		
		int ECheckType
		{
			get;
			set;
		}
		
		string OrderInvoiceNumber
		{
			get;
			set;
		}
		
		string OrderDescription
		{
			get;
			set;
		}
		
		int CustomerType
		{
			get;
			set;
		}
		
		string CustomerId
		{
			get;
			set;
		}
		
		string CustomerEmail
		{
			get;
			set;
		}
		
		string CustomerPhone
		{
			get;
			set;
		}
		
		string CustomerFax
		{
			get;
			set;
		}
		
		string CustomerDriversLicenseNumber
		{
			get;
			set;
		}
		
		string CustomerDriversLicenseState
		{
			get;
			set;
		}
		
		System.DateTime CustomerDriversLicenseDOB
		{
			get;
			set;
		}
		
		string CustomerTaxId
		{
			get;
			set;
		}

		/// <summary>
		/// Get-only, so the address is edited through the returned object rather than replaced.
		/// </summary>
		IAddress CustomerBillTo
		{
			get;
		}
		
		IAddress CustomerShipTo
		{
			get;
		}

		object UserData
		{
			get;
			set;
		}


		//Methods
		IResponse Submit();
		void CopyBillToToShipTo();
		void Clear();
		void Reset();
	}
}
