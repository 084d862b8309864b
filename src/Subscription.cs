/*
 * Holds the values of one recurring-billing request (create, cancel or update) and sends it
 * through a billing service made from the parent's ServiceProvider. Scalar values sit in a
 * PropertyHelper keyed by RequestValueId and addresses in two Address objects; SetRequestValues
 * pushes all three into an IBillingRequest that RequestText and Submit each clear and refill. A
 * successful Submit moves state from Ready to Created and locks the helper and both addresses;
 * Reset makes a fresh request and returns to Ready, and Clear also wipes values but keeps merchant
 * ID and transaction key. COM clients use the explicit ISubscription members, which expose enums
 * as ints and the gateway as a string.
 */
namespace BraneLia.BillIt
{
	using System;
	using BraneLia.BillIt.Common;
	using BraneLia.BillIt.Interop;
	using System.Runtime.InteropServices;

	[Guid("379CBA66-FB40-40e4-A6ED-5624F59C277D"),
	ClassInterface(ClassInterfaceType.None),
	ComDefaultInterface(typeof(ISubscription)),
	ComVisible(true),
	ProgId("BraneLia.BillIt.Subscription")]
	public class Subscription : ISubscription
	{
		// fields
		private BillIt parent;
		/// <summary>
		/// Copied from the parent once in the constructor; later changes to the parent's TestMode
		/// don't reach it, only the internal setter does.
		/// </summary>
		private bool testMode;
		/// <summary>
		/// Null after construction when the parent's license key is valid, until GatewayUrl is set;
		/// it is applied to the request only at submit time.
		/// </summary>
		private Uri gatewayUrl;
		private SubscriptionRequestType requestType;
		/// <summary>
		/// Holds every scalar request value by RequestValueId; built once from the first request's
		/// constraints, so a new request made by Reset doesn't change them.
		/// </summary>
		private PropertyHelper helper;
		/// <summary>
		/// Last response; null until Submit succeeds, and null again after Reset.
		/// </summary>
		private Response response;
		private Address customerBillTo, customerShipTo;
		/// <summary>
		/// Ready is the only state in which Submit runs and the helper and addresses are unlocked;
		/// see SetState.
		/// </summary>
		private SubscriptionState state = SubscriptionState.Ready;
		private IBillingService service;
		/// <summary>
		/// Shared by CreateRequestText and SubmitRequest, and replaced by Reset.
		/// </summary>
		private IBillingRequest request;
		/// <summary>
		/// Caller-owned object passed through untouched; Clear sets it to Defaults.UserData rather
		/// than this initial empty string.
		/// </summary>
		private object userData = string.Empty;
		/// <summary>
		/// Checked in Submit before the state is; changed only through the internal CanSubmit
		/// property.
		/// </summary>
		private bool canSubmit = true;

		// constructors
		internal Subscription(BillIt parent, SubscriptionRequestType requestType)
		{
			response = null;

			this.parent = parent;
			this.requestType = requestType;

			// The request type is mapped through GetServiceRequestTypeForSubscriptionRequestType,
			// so a requestType other than Cancel, Create or Update yields
			// ServiceRequestType.Unknown.
			service = ServiceProviderFactory.CreateService(this.Parent.ServiceProvider);
			request = service.CreateRequest(GetServiceRequestTypeForSubscriptionRequestType(this.requestType));

			// Without a valid license key the URL is taken from the request's default gateways;
			// with a valid key gatewayUrl stays null until GatewayUrl is set.
			if (!Parent.LicenseKeyIsValid)
			{
				if (Parent.TestMode)
				{
					gatewayUrl = request.DefaultLiveGateway;
				}
				else
				{
					gatewayUrl = request.DefaultTestGateway;
				}
			}

			// Must follow CreateRequest, because the helper and both addresses take their
			// constraints from this request.
			helper = new PropertyHelper(request.Constraints);

			testMode = this.parent.TestMode;

			// initialize cached values...
			helper.Values[RequestValueId.MerchantId] = this.parent.MerchantId;
			helper.Values[RequestValueId.TransactionKey] = this.parent.TransactionKey;
			
			// Both addresses share the request's constraints; SetValueIds binds each to its own
			// RequestValueId slots, bill-to here and ship-to below, in first name, last name,
			// company, address, city, state, zip, country order.
			customerBillTo = new Address(parent, this, this.request.Constraints);
			customerBillTo.SetValueIds(
				RequestValueId.BillToFirstName,
				RequestValueId.BillToLastName,
				RequestValueId.BillToCompany,
				RequestValueId.BillToAddress,
				RequestValueId.BillToCity,
				RequestValueId.BillToState,
				RequestValueId.BillToZip,
				RequestValueId.BillToCountry);

			customerShipTo = new Address(parent, this, this.request.Constraints);
			customerShipTo.SetValueIds(
				RequestValueId.ShipToFirstName,
				RequestValueId.ShipToLastName,
				RequestValueId.ShipToCompany,
				RequestValueId.ShipToAddress,
				RequestValueId.ShipToCity,
				RequestValueId.ShipToState,
				RequestValueId.ShipToZip,
				RequestValueId.ShipToCountry);

			// Runs last because SetState writes Locked on the helper and both addresses, which
			// must already exist; Ready leaves them unlocked.
			SetState(SubscriptionState.Ready);
		}

		#region ISubscription
		[ComVisible(false)]
		public BillIt Parent
		{
			get
			{
				return (parent);
			}
		}

		[ComVisible(false)]
		public string RequestText
		{
			get
			{
				return CreateRequestText();
			}
		}

		[ComVisible(false)]
		public Response Response
		{
			get
			{
				return (response);
			}
		}

		[ComVisible(false)]
		public bool TestMode
		{
			get
			{
				return (testMode);
			}
			internal set
			{
				// A later change here alters the license check in the GatewayUrl setter but leaves
				// gatewayUrl itself as it was.
				testMode = value;
			}
		}

		public Uri GatewayUrl
		{
			get
			{
				return (gatewayUrl);
			}
			set
			{
				// Without a valid license and outside test mode, only a URL equal to the current
				// request's DefaultTestGateway, compared as absolute URIs with invariant culture,
				// is accepted; with a valid license any value is stored.
				if (!Parent.LicenseKeyIsValid && !TestMode && Uri.Compare(value, request.DefaultTestGateway, UriComponents.AbsoluteUri, UriFormat.SafeUnescaped, StringComparison.InvariantCulture) != 0)
				{
					throw new InvalidOperationException("License key is not installed or not valid.  Cannot change the GatewayUrl if TestMode is true.");

				}
				gatewayUrl = value;
			}
		}

		[ComVisible(false)]
		public SubscriptionRequestType RequestType
		{
			get
			{
				return (requestType);
			}
		}

		[ComVisible(false)]
		public string MerchantId
		{
			get
			{
				// The scalar properties below all read and write through helper by RequestValueId,
				// passing a type-specific default to GetValue, here an empty string.
				return (string)helper.GetValue(RequestValueId.MerchantId, string.Empty);
			}
			// Internal setter only; public and COM callers can read the value, and Clear keeps it.
			internal set
			{
				helper.SetValue(RequestValueId.MerchantId, value);
			}
		}

		[ComVisible(false)]
		public string TransactionKey
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.TransactionKey, string.Empty);
			}
			internal set
			{
				helper.SetValue(RequestValueId.TransactionKey, value);
			}
		}

		[ComVisible(false)]
		public string ReferenceId
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.SubscriptionReferenceId, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.SubscriptionReferenceId, value);
			}
		}

		[ComVisible(false)]
		public string SubscriptionId
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.SubscriptionId, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.SubscriptionId, value);
			}
		}

		[ComVisible(false)]
		public string Name
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.SubscriptionName, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.SubscriptionName, value);
			}
		}

		[ComVisible(false)]
		public SubscriptionIntervalUnit IntervalUnit
		{
			get
			{
				return (SubscriptionIntervalUnit)helper.GetValue(RequestValueId.SubscriptionIntervalUnit, SubscriptionIntervalUnit.Unknown);
			}
			set
			{
				helper.SetValue(RequestValueId.SubscriptionIntervalUnit, value);
			}
		}

		[ComVisible(false)]
		public int IntervalLength
		{
			get
			{
				// The default passed here is 1; TotalOccurrences passes 12 and TrialOccurrences 0.
				return (int)helper.GetValue(RequestValueId.SubscriptionIntervalLength, 1);
			}
			set
			{
				helper.SetValue(RequestValueId.SubscriptionIntervalLength, value);
			}	
		}

		[ComVisible(false)]
		public DateTime StartDate
		{
			get
			{
				// DateTime.MinValue is the default passed for each date property in this class.
				return (DateTime)helper.GetValue(RequestValueId.SubscriptionStartDate, DateTime.MinValue);
			}
			set
			{
				helper.SetValue(RequestValueId.SubscriptionStartDate, value);
			}
		}


		[ComVisible(false)]
		public int TrialOccurrences
		{
			get
			{
				return (int)helper.GetValue(RequestValueId.SubscriptionTrialOccurrences, 0);
			}
			set
			{
				helper.SetValue(RequestValueId.SubscriptionTrialOccurrences, value);
			}
		}

		[ComVisible(false)]
		public int TotalOccurrences
		{
			get
			{
				return (int)helper.GetValue(RequestValueId.SubscriptionTotalOccurrences, 12);
			}
			set
			{
				helper.SetValue(RequestValueId.SubscriptionTotalOccurrences, value);
			}
		}

		[ComVisible(false)]
		public decimal Amount
		{
			get
			{
				return (decimal)helper.GetValue(RequestValueId.Amount, 0.0m);
			}
			set
			{
				helper.SetValue(RequestValueId.Amount, value);
			}
		}

		[ComVisible(false)]
		public decimal TrialAmount
		{
			get
			{
				return (decimal)helper.GetValue(RequestValueId.SubscriptionTrialAmount, 0.0m);
			}
			set
			{
				helper.SetValue(RequestValueId.SubscriptionTrialAmount, value);
			}
		}

		[ComVisible(false)]
		public string CreditCardNumber
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.CreditCardNumber, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.CreditCardNumber, value);
			}
		}

		[ComVisible(false)]
		public DateTime CreditCardExpiration
		{
			get
			{
				return (DateTime)helper.GetValue(RequestValueId.CreditCardExpiration, DateTime.MinValue);
			}
			set
			{
				helper.SetValue(RequestValueId.CreditCardExpiration, value);
			}
		}

		[ComVisible(false)]
		public BankAccountType BankAccountType
		{
			get
			{
				return (BankAccountType)helper.GetValue(RequestValueId.BankAccountType, BankAccountType.Unknown);
			}
			set
			{
				helper.SetValue(RequestValueId.BankAccountType, value);
			}
		}

		[ComVisible(false)]
		public string BankRoutingNumber
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.BankRoutingNumber, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.BankRoutingNumber, value);
			}
		}

		[ComVisible(false)]
		public string BankAccountNumber
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.BankAccountNumber, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.BankAccountNumber, value);
			}
		}

		[ComVisible(false)]
		public string BankNameOnAccount
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.BankNameOnAccount, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.BankNameOnAccount, value);
			}
		}

		[ComVisible(false)]
		public string BankName
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.BankName, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.BankName, value);
			}
		}

		[ComVisible(false)]
		public ECheckType ECheckType
		{
			get
			{
				return (ECheckType)helper.GetValue(RequestValueId.ECheckType, ECheckType.Unknown);
			}
			set
			{
				helper.SetValue(RequestValueId.ECheckType, value);
			}
		}

		[ComVisible(false)]
		public string OrderInvoiceNumber
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.OrderInvoiceNumber, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.OrderInvoiceNumber, value);
			}
		}

		[ComVisible(false)]
		public string OrderDescription
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.OrderDescription, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.OrderDescription, value);
			}
		}

		[ComVisible(false)]
		public CustomerType CustomerType
		{
			get
			{
				return (CustomerType)helper.GetValue(RequestValueId.CustomerType, CustomerType.Unknown);
			}
			set
			{
				helper.SetValue(RequestValueId.CustomerType, value);
			}
		}

		[ComVisible(false)]
		public string CustomerId
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.CustomerId, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.CustomerId, value);
			}
		}

		[ComVisible(false)]
		public string CustomerEmail
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.CustomerEmail, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.CustomerEmail, value);
			}
		}

		[ComVisible(false)]
		public string CustomerPhone
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.CustomerPhoneNumber, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.CustomerPhoneNumber, value);
			}
		}

		[ComVisible(false)]
		public string CustomerFax
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.CustomerFaxNumber, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.CustomerFaxNumber, value);
			}
		}

		[ComVisible(false)]
		public string CustomerDriversLicenseNumber
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.CustomerDriversLicenseNumber, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.CustomerDriversLicenseNumber, value);
			}
		}

		[ComVisible(false)]
		public string CustomerDriversLicenseState
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.CustomerDriversLicenseState, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.CustomerDriversLicenseState, value);
			}
		}

		[ComVisible(false)]
		public DateTime CustomerDriversLicenseDOB
		{
			get
			{
				return (DateTime)helper.GetValue(RequestValueId.CustomerDriversLicenseDateOfBirth, DateTime.MinValue);
			}
			set
			{
				helper.SetValue(RequestValueId.CustomerDriversLicenseDateOfBirth, value);
			}
		}

		[ComVisible(false)]
		public string CustomerTaxId
		{
			get
			{
				return (string)helper.GetValue(RequestValueId.CustomerTaxId, string.Empty);
			}
			set
			{
				helper.SetValue(RequestValueId.CustomerTaxId, value);
			}
		}

		[ComVisible(false)]
		public Address CustomerBillTo
		{
			get
			{
				return customerBillTo;
			}
		}

		[ComVisible(false)]
		public Address CustomerShipTo
		{
			get
			{
				return customerShipTo;
			}
		}

		[ComVisible(false)]
		public object UserData
		{
			get
			{
				return userData;
			}
			set
			{
				userData = value;
			}
		}


		[ComVisible(false)]
		public Response Submit()
		{
			// Local result; SubmitRequest also stores it in the response field that the Response
			// property returns.
			Response response = null;

			// CanSubmit is tested first, so a blocked subscription reports that rather than its
			// state.
			if (!canSubmit)
			{
				throw new InvalidOperationException("This subscription cannot be submitted.");
			}

			// Only Ready passes; after a successful Submit the state stays Created until Reset or
			// Clear.
			if (SubscriptionState.Ready != state)
			{
				throw new InvalidOperationException("This subscription has already been submitted.");
			}

			try
			{
				response = SubmitRequest();

				// Reached only when SubmitRequest returns, so a failed submit leaves the state
				// Ready and the values unlocked.
				SetState(SubscriptionState.Created);
			}
			catch (BillItInternalException)
			{
			}

			// SubmitRequest never returns null, so null here means a BillItInternalException was
			// caught and the state was left as it was.
			return (response);
		}

		[ComVisible(false)]
		public void CopyBillToToShipTo()
		{
			try
			{
				// Outside Ready the InvalidOperationException below escapes to the caller, because
				// the catch takes only BillItInternalException.
				if (SubscriptionState.Ready == state)
				{
					customerBillTo.CopyValuesTo(customerShipTo);
				}
				else
				{
					throw new InvalidOperationException("Cannot change values after request has been submitted.");
				}
			}
			catch (BillItInternalException)
			{
			}
		}

		[ComVisible(false)]
		public void Clear()
		{
			try
			{
				// Saved first because helper.Clear wipes every value, these two included; they are
				// written back after the addresses and user data are cleared.
				string transactionKey = (string)helper.Values[RequestValueId.TransactionKey];
				string merchantId = (string)helper.Values[RequestValueId.MerchantId];

				helper.Clear();
				customerBillTo.Clear();
				customerShipTo.Clear();

				userData = Defaults.UserData;

				helper.Values[RequestValueId.TransactionKey] = transactionKey;
				helper.Values[RequestValueId.MerchantId] = merchantId;

				// Comes before InitializeSubscriptionDefaults so the parent's defaults are written
				// once a fresh request exists and the state is Ready and unlocked.
				Reset();
				Parent.InitializeSubscriptionDefaults(this);
			}
			catch (BillItInternalException)
			{
			}
		}

		[ComVisible(false)]
		public void Reset()
		{
			try
			{
				// Values in helper and both addresses are kept, so the same data can be submitted
				// again.
				response = null;
				// Same request type as at construction; the helper keeps the constraints of the
				// first request.
				request = service.CreateRequest(GetServiceRequestTypeForSubscriptionRequestType(this.requestType));

				SetState(SubscriptionState.Ready);
			}
			catch (BillItInternalException)
			{
			}
		}
		#endregion

		#region ISubscription Explicit Interface Implementation
		/// <summary>
		/// COM-facing members; most forward to the public ones above, converting enums to int and
		/// the gateway Uri to string.
		/// </summary>
		IBillIt ISubscription.Parent
		{
			get
			{
				return Parent;
			}
		}

		string ISubscription.RequestText
		{
			get
			{
				return RequestText;
			}
		}

		IResponse ISubscription.Response
		{
			get
			{
				return this.Response;
			}
		}

		/// <summary>
		/// Read-only to COM; only internal code can change TestMode.
		/// </summary>
		bool ISubscription.TestMode
		{
			get
			{
				return TestMode;
			}
		}

		string ISubscription.GatewayUrl
		{
			get
			{
				// A null GatewayUrl, as after construction with a valid license, reads as an empty
				// string.
				string url = string.Empty;

				if (null != this.GatewayUrl)
					url = this.GatewayUrl.ToString();
				return url;
			}
			set
			{
				// new Uri throws on a null or malformed string, and the public setter's license
				// check still applies afterwards.
				this.GatewayUrl = new Uri(value);
			}
		}

		string ISubscription.MerchantId
		{
			get
			{
				return MerchantId;
			}
		}

		string ISubscription.TransactionKey
		{
			get
			{
				return TransactionKey;
			}
		}


		int ISubscription.RequestType
		{
			get
			{
				// The enum is exposed as its underlying int value.
				return (int)RequestType;
			}
		}

		decimal ISubscription.Amount
		{
			get
			{
				return Amount;
			}
			set
			{
				Amount = value;
			}
		}

		string ISubscription.ReferenceId
		{
			get
			{
				return this.ReferenceId;
			}
			set
			{
				this.ReferenceId = value;
			}
		}

		string ISubscription.Name
		{
			get
			{
				return this.Name;
			}
			set
			{
				this.Name = value;
			}
		}

		int ISubscription.IntervalUnit
		{
			get
			{
				return (int)this.IntervalUnit;
			}
			set
			{
				// A plain cast, so any int is accepted, including one matching no
				// SubscriptionIntervalUnit member; the other int-backed enum setters below behave
				// the same.
				this.IntervalUnit = (SubscriptionIntervalUnit)value;
			}
		}

		int ISubscription.IntervalLength
		{
			get
			{
				return this.IntervalLength;
			}
			set
			{
				this.IntervalLength = value;
			}
		}

		DateTime ISubscription.StartDate
		{
			get
			{
				return this.StartDate;
			}
			set
			{
				this.StartDate = value;
			}
		}

		decimal ISubscription.TrialAmount
		{
			get
			{
				return this.TrialAmount;
			}
			set
			{
				this.TrialAmount = value;
			}
		}

		int ISubscription.TrialOccurrences
		{
			get
			{
				return this.TrialOccurrences;
			}
			set
			{
				this.TrialOccurrences = value;
			}
		}

		int ISubscription.TotalOccurrences
		{
			get
			{
				return this.TotalOccurrences;
			}
			set
			{
				this.TotalOccurrences = value;
			}
		}

		string ISubscription.SubscriptionId
		{
			get
			{
				return this.SubscriptionId;
			}
			set
			{
				this.SubscriptionId = value;
			}
		}

		string ISubscription.CreditCardNumber
		{
			get
			{
				return this.CreditCardNumber;
			}
			set
			{
				this.CreditCardNumber = value;
			}
		}

		DateTime ISubscription.CreditCardExpiration
		{
			get
			{
				return this.CreditCardExpiration;
			}
			set
			{
				this.CreditCardExpiration = value;
			}
		}

		string ISubscription.BankRoutingNumber
		{
			get
			{
				return this.BankRoutingNumber;
			}
			set
			{
				this.BankRoutingNumber = value;
			}
		}

		string ISubscription.BankAccountNumber
		{
			get
			{
				return this.BankAccountNumber;
			}
			set
			{
				this.BankAccountNumber = value;
			}
		}

		int ISubscription.BankAccountType
		{
			get
			{
				return (int)this.BankAccountType;
			}
			set
			{
				this.BankAccountType = (BankAccountType)value;
			}
		}

		string ISubscription.BankName
		{
			get
			{
				return this.BankName;
			}
			set
			{
				this.BankName = value;
			}
		}

		string ISubscription.BankNameOnAccount
		{
			get
			{
				return this.BankNameOnAccount;
			}
			set
			{
				this.BankNameOnAccount = value;
			}
		}

		int ISubscription.ECheckType
		{
			get
			{
				return (int)this.ECheckType;
			}
			set
			{
				this.ECheckType = (ECheckType)value;
			}
		}

		string ISubscription.CustomerId
		{
			get
			{
				return this.CustomerId;
			}
			set
			{
				this.CustomerId = value;
			}
		}

		int ISubscription.CustomerType
		{
			get
			{
				return (int)this.CustomerType;
			}
			set
			{
				this.CustomerType = (CustomerType)value;
			}
		}

		IAddress ISubscription.CustomerBillTo
		{
			get
			{
				return this.CustomerBillTo;
			}
		}

		IAddress ISubscription.CustomerShipTo
		{
			get
			{
				return this.CustomerShipTo;
			}
		}

		string ISubscription.CustomerEmail
		{
			get
			{
				return this.CustomerEmail;
			}
			set
			{
				this.CustomerEmail = value;
			}
		}

		string ISubscription.CustomerPhone
		{
			get
			{
				return this.CustomerPhone;
			}
			set
			{
				this.CustomerPhone = value;
			}
		}

		string ISubscription.CustomerFax
		{
			get
			{
				return this.CustomerFax;
			}
			set
			{
				this.CustomerFax = value;
			}
		}

		string ISubscription.CustomerTaxId
		{
			get
			{
				return this.CustomerTaxId;
			}
			set
			{
				this.CustomerTaxId = value;
			}
		}

		string ISubscription.CustomerDriversLicenseNumber
		{
			get
			{
				return this.CustomerDriversLicenseNumber;
			}
			set
			{
				this.CustomerDriversLicenseNumber = value;
			}
		}


		string ISubscription.CustomerDriversLicenseState
		{
			get
			{
				return this.CustomerDriversLicenseState;
			}
			set
			{
				this.CustomerDriversLicenseState = value;
			}
		}

		DateTime ISubscription.CustomerDriversLicenseDOB
		{
			get
			{
				return this.CustomerDriversLicenseDOB;
			}
			set
			{
				this.CustomerDriversLicenseDOB = value;
			}
		}


		string ISubscription.OrderInvoiceNumber
		{
			get
			{
				return this.OrderInvoiceNumber;
			}
			set
			{
				this.OrderInvoiceNumber = value;
			}
		}

		string ISubscription.OrderDescription
		{
			get
			{
				return this.OrderDescription;
			}
			set
			{
				this.OrderDescription = value;
			}
		}

		object ISubscription.UserData
		{
			get
			{
				return this.userData;
			}
			set
			{
				userData = value;
			}
		}

		/// <summary>
		/// Returns null to COM when Submit caught a BillItInternalException.
		/// </summary>
		IResponse ISubscription.Submit()
		{
			return this.Submit();
		}

		void ISubscription.CopyBillToToShipTo()
		{
			this.CopyBillToToShipTo();
		}

		void ISubscription.Clear()
		{
			this.Clear();
		}

		void ISubscription.Reset()
		{
			this.Reset();
		}

		#endregion

		/// <summary>
		/// Lets internal code block Submit regardless of state; neither Clear nor Reset changes it.
		/// </summary>
		internal bool CanSubmit
		{
			get
			{
				return canSubmit;
			}
			set
			{
				canSubmit = value;
			}
		}

		/// <summary>
		/// Copies values into target: target's helper is cleared first, then gateway, user data,
		/// scalar values and both addresses are copied. State, test mode, request type, response
		/// and CanSubmit are not copied.
		/// </summary>
		internal void CopyTo(Subscription target)
		{
			target.helper.Clear();
			// Goes through target's public setter, so its license check can throw here, after
			// target's helper was already cleared.
			target.GatewayUrl = this.gatewayUrl;
			target.UserData = this.userData;

			// Runs after target's Clear so no earlier target value survives beside the copied
			// ones.
			this.helper.CopyTo(target.helper);

			customerBillTo.CopyValuesTo(target.CustomerBillTo);
			customerShipTo.CopyValuesTo(target.CustomerShipTo);
		}

		/// <summary>
		/// Fills the request with scalar values, then bill-to, then ship-to; SubmitRequest and
		/// CreateRequestText clear the request before calling it.
		/// </summary>
		internal void SetRequestValues(IBillingRequest request)
		{
			helper.SetRequestValues(request);
			customerBillTo.SetRequestValues(request);
			customerShipTo.SetRequestValues(request);
		}

		private Response SubmitRequest()
		{
			// Cleared first so that if building or sending the request throws, Response reads
			// null.
			response = null;

			// The gateway is applied at submit time, so a GatewayUrl change made after
			// construction still takes effect. The request is cleared first, as a read of
			// RequestText may have filled it already.
			request.Clear();
			request.GatewayUri = this.GatewayUrl;

			this.SetRequestValues(request);
			
			// The result of request.Submit is wrapped in a Response together with this
			// subscription and also kept in the field for the Response property.
			response = new Response(this, request.Submit());

			return (response);
		}

		private string CreateRequestText()
		{
			// Rebuilt on every read, so RequestText always reflects current values; the read also
			// fills the shared request, which SubmitRequest clears again.
			request.Clear();
			this.SetRequestValues(request);

			return (request.RequestText);
		}

		private void SetState(SubscriptionState newState)
		{
			state = newState;

			// Any state but Ready locks, so Created locks the helper and both addresses while
			// Ready unlocks them.
			bool readOnly = (SubscriptionState.Ready != state);

			helper.Locked = readOnly;
			customerBillTo.Locked = readOnly;
			customerShipTo.Locked = readOnly;
		}

		/// <summary>
		/// Maps the three request types; anything else, Unknown included, gives
		/// ServiceRequestType.Unknown.
		/// </summary>
		private ServiceRequestType GetServiceRequestTypeForSubscriptionRequestType(SubscriptionRequestType subscriptionType)
		{
			ServiceRequestType serviceType = ServiceRequestType.Unknown;

			switch (subscriptionType)
			{
				case SubscriptionRequestType.Cancel:
					serviceType = ServiceRequestType.CancelSubscription;
					break;

				case SubscriptionRequestType.Create:
					serviceType = ServiceRequestType.CreateSubscription;
					break;

				case SubscriptionRequestType.Update:
					serviceType = ServiceRequestType.UpdateSubscription;
					break;
			}
			return (serviceType);
		}

		/// <summary>
		/// Inverse of the mapping above; service types other than the three subscription ones give
		/// SubscriptionRequestType.Unknown.
		/// </summary>
		private SubscriptionRequestType GetSubscriptionRequestTypeForServiceRequestType(ServiceRequestType serviceType)
		{
			SubscriptionRequestType subscriptionType = SubscriptionRequestType.Unknown;

			switch (serviceType)
			{
				case ServiceRequestType.CancelSubscription:
					subscriptionType = SubscriptionRequestType.Cancel;
					break;

				case ServiceRequestType.CreateSubscription:
					subscriptionType = SubscriptionRequestType.Create;
					break;

				case ServiceRequestType.UpdateSubscription:
					subscriptionType = SubscriptionRequestType.Update;
					break;
			}
			return (subscriptionType);
		}

	}
}
