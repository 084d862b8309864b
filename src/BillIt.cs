/*
 * Serves as the entry point for payments and subscriptions: it holds the merchant credentials,
 * test mode, tracing settings and license state, and builds Payment and Subscription objects bound
 * to itself. Every constructor funnels into Initialize, which records the assembly versions,
 * configures tracing, resets the settings and loads a license. The Create methods copy an optional
 * defaults template into each new object, and the Submit, Authorize, Capture, Void and Cancel
 * shortcuts build one such object, fill in their arguments and call its Submit. The templates
 * cannot be submitted and are synced with the current MerchantId, TransactionKey and TestMode
 * whenever they are fetched.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using BraneLia.BillIt.Common;
using BraneLia.BillIt.Interop;

namespace BraneLia.BillIt
{
	/// <summary>
	/// COM clients reach this class only through IBillIt; with ClassInterfaceType.None and the
	/// public members ComVisible(false), the explicit interface members below form the COM surface
	/// and translate int codes to enums.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("6CE5D2CB-B5A6-46be-B4F8-953A4D1E2B84")]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ProgId("BraneLia.BillIt.BillIt")]
	public class BillIt : IBillIt
	{
		/// <summary>
		/// Product name sent together with the version strings when a license key is set directly.
		/// </summary>
		private static readonly string LicensedProductName = "IBillIt";

		private string merchantId = "";
		private string transactionKey = "";
		private object userData = String.Empty;
		private ServiceProvider serviceProvider;
		private bool testMode = false;
		/// <summary>
		/// Default templates; while null, nothing is copied into new objects. The public getters
		/// create them lazily and the setters replace them.
		/// </summary>
		private Payment paymentDefaults = null;
		private Subscription subscriptionDefaults = null;
		/// <summary>
		/// Assigned in Initialize from LicenseKeyFile.Instance, inside the same try block that
		/// loads the license.
		/// </summary>
		private LicenseKeyFile licenseKey = null;

		//Tracing
		private TraceSwitch traceConfig = null;
		private string traceFile = String.Empty;
		private TextWriterTraceListener traceFileListener = null;
		private string traceExceptionType = String.Empty;
		private string traceExceptionDescription = String.Empty;

		/// <summary>
		/// Filled by Initialize from the executing assembly and sent to the license check in
		/// SetLicenseKey.
		/// </summary>
		private string assemblyVersion = String.Empty;
		private string fileVersion = String.Empty;

#region constructors

		public BillIt()
			: base()
		{
			this.Initialize(null, null, null, null);
		}

		public BillIt(string licenseKeyFilePath)
			: base()
		{
			this.Initialize(licenseKeyFilePath, null, null, null);
		}

		public BillIt(string licenseKey, string ownerName, string ownerEmail)
			: base()
		{
			this.Initialize(null, licenseKey, ownerName, ownerEmail);
		}

#endregion

#region public properties
		[System.Runtime.InteropServices.ComVisible(false)]
		public string MerchantId
		{
			get { return merchantId; }
			set { merchantId = value; }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string TransactionKey
		{
			get { return transactionKey; }
			set { transactionKey = value; }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public bool TestMode
		{
			get { return testMode; }
			set { testMode = value; }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Payment PaymentDefaults
		{
			get { return GetPaymentDefaults(true); }
			set { SetPaymentDefaults(value); }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Subscription SubscriptionDefaults
		{
			get { return GetSubscriptionDefaults(true); }
			set { SetSubscriptionDefaults(value); }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public object UserData
		{
			get { return userData; }
			set { userData = value; }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string TraceFile
		{
			get
			{
				return traceFile;
			}
			set
			{
				traceFile = value;

				// The listener of an earlier assignment is removed and its file closed first.
				if (null != traceFileListener)
				{
					System.Diagnostics.Trace.Listeners.Remove(traceFileListener);
					traceFileListener.Close();
					traceFileListener = null;
				}

				// An empty value or a path whose directory does not exist still stores the name,
				// but no file listener is attached.
				if (!String.IsNullOrEmpty(traceFile) && Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(traceFile))))
				{
					// OpenOrCreate does not truncate, so new output overwrites an existing file
					// from its start.
					FileStream fs = new FileStream(traceFile, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
					traceFileListener = new TextWriterTraceListener(fs);
					System.Diagnostics.Trace.Listeners.Add(traceFileListener);
				}
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public TraceLevel TraceLevel
		{
			get
			{
				// Without a trace switch the level reads as Off and assignments are ignored.
				if (null == traceConfig)
					return TraceLevel.Off;

				return traceConfig.Level;
			}
			set
			{
				if (null != traceConfig)
					traceConfig.Level = value;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string TraceExceptionType
		{
			get { return this.traceExceptionType; }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string TraceExceptionMessage
		{
			get { return this.traceExceptionDescription; }
		}

		/// <summary>
		/// Private, and exposed only through IBillIt.TraceMessages; the list comes from TraceHelper
		/// rather than from this instance.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		private ArrayList TraceMessages
		{
			get { return TraceHelper.Messages; }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public bool IsLicenseKeyValid
		{
			get { return this.LicenseKeyIsValid; }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string LicenseKeyFilePath
		{
			get { return licenseKey.LicenseKeyFilePath; }
		}

#endregion

#region public methods

		[System.Runtime.InteropServices.ComVisible(false)]
		public Subscription CreateSubscription(SubscriptionRequestType requestType)
		{
			// The template's values are copied only when a template already exists:
			// GetSubscriptionDefaults(false) never creates one, and it first syncs the template's
			// credentials and TestMode with this object so those are copied too.
			Subscription result = new Subscription(this, requestType);
			Subscription defaults = this.GetSubscriptionDefaults(false);

			if (result != null && defaults != null)
				defaults.CopyTo(result);

			return result;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Response SubmitSubscription(
			SubscriptionIntervalUnit intervalUnit,
			int intervalLength,
			DateTime startDate,
			int totalOccurrences,
			decimal amount,
			string firstName,
			string lastName,
			string creditCardNumber,
			DateTime creditCardExpiration)
		{
			// Only the first and last name of the bill-to address are set here, so every other
			// address field comes from the subscription defaults if any. The arguments are
			// assigned after the defaults are copied, so they win.
			Subscription subscription = this.CreateSubscription(SubscriptionRequestType.Create);
			subscription.IntervalUnit = intervalUnit;
			subscription.IntervalLength = intervalLength;
			subscription.StartDate = startDate;
			subscription.TotalOccurrences = totalOccurrences;
			subscription.Amount = amount;

			subscription.CustomerBillTo.FirstName = firstName;
			subscription.CustomerBillTo.LastName = lastName;

			subscription.CreditCardNumber = creditCardNumber;
			subscription.CreditCardExpiration = creditCardExpiration;

			return subscription.Submit();
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Response CancelSubscription(string subscriptionId)
		{
			Subscription subscription = this.CreateSubscription(SubscriptionRequestType.Cancel);
			subscription.SubscriptionId = subscriptionId;

			return subscription.Submit();
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Payment CreatePayment()
		{
			// When GetPaymentDefaults(true) builds the first template it calls this method while
			// paymentDefaults is still null, so the lookup below returns null and nothing is
			// copied; this keeps the two methods from calling each other in a loop.
			Payment result = new Payment(this);

			Payment defaults = this.GetPaymentDefaults(false);

			if (result != null && defaults != null)
				defaults.CopyTo(result);

			return result;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Response SubmitCreditCardPayment(decimal amount, string creditCardNumber, DateTime creditCardExpiration, string creditCardCCV)
		{
			return SubmitCreditCardRequest(PaymentRequestType.AuthorizeAndCapture, amount, creditCardNumber, creditCardExpiration, creditCardCCV);
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Response SubmitECheckPayment(
			decimal amount,
			string bankRoutingNumber,
			string bankAccountNumber,
			BankAccountType accountType,
			string bankName,
			string bankNameOnAccount,
			ECheckType checkType)
		{
			return this.SubmitECheckRequest(PaymentRequestType.AuthorizeAndCapture, amount, bankRoutingNumber, bankAccountNumber, accountType, bankName, bankNameOnAccount, checkType);
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Response AuthorizeCreditCardPayment(decimal amount, string creditCardNumber, DateTime creditCardExpiration, string creditCardCCV)
		{
			return SubmitCreditCardRequest(PaymentRequestType.AuthorizeOnly, amount, creditCardNumber, creditCardExpiration, creditCardCCV);
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Response AuthorizeECheckPayment(
			decimal amount,
			string bankRoutingNumber,
			string bankAccountNumber,
			BankAccountType bankAccountType,
			string bankName,
			string bankNameOnAccount,
			ECheckType checkType)
		{
			return this.SubmitECheckRequest(PaymentRequestType.AuthorizeOnly, amount, bankRoutingNumber, bankAccountNumber, bankAccountType, bankName, bankNameOnAccount, checkType);
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Response CaptureAuthorizedPayment(string transactionId)
		{
			Payment payment = this.CreatePayment();
			// Request type and transaction id are set after the defaults are copied, so they
			// override whatever the template held.
			payment.RequestType = PaymentRequestType.PriorAuthorizedCapture;
			payment.TransactionId = transactionId;

			return payment.Submit();
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Response VoidPayment(string transactionId)
		{
			Payment payment = this.CreatePayment();
			payment.TransactionId = transactionId;
			payment.RequestType = PaymentRequestType.Void;

			return payment.Submit();
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public Payment CreateCPPayment()
		{
			// Uses the two-argument Payment constructor; defaults are applied the same way as in
			// CreatePayment.
			Payment result = new Payment(this, true);
			Payment defaults = this.GetPaymentDefaults(false);

			if (result != null && defaults != null)
				defaults.CopyTo(result);

			return result;
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public bool LoadLicenseKeyFile(string licenseKeyFilePath)
		{
			return licenseKey.LoadLicenseKeyFileFromPath(licenseKeyFilePath, this.traceConfig);
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public bool SetLicenseKey(string licenseKey, string ownerName, string ownerEmail)
		{
			// Sends the key with LicensedProductName and the assembly and file versions that
			// Initialize read before it reached the license step.
			return this.licenseKey.SetLicenseKeyValues(
				licenseKey,
				ownerName,
				ownerEmail,
				LicensedProductName,
				this.assemblyVersion,
				this.fileVersion);
		}

#endregion

#region IBillIt Members
		string IBillIt.MerchantId
		{
			get { return this.MerchantId; }
			set { this.MerchantId = value; }
		}

		string IBillIt.TransactionKey
		{
			get { return this.TransactionKey; }
			set { this.TransactionKey = value; }
		}

		bool IBillIt.TestMode
		{
			get { return this.TestMode; }
			set { this.TestMode = value; }
		}

		IPayment IBillIt.PaymentDefaults
		{
			get { return this.PaymentDefaults; }
			// A value from any other IPayment implementation fails this cast with
			// InvalidCastException; the subscription setter below behaves the same way.
			set { this.PaymentDefaults = (Payment)value; }
		}

		ISubscription IBillIt.SubscriptionDefaults
		{
			get { return this.SubscriptionDefaults; }
			set { this.SubscriptionDefaults = (Subscription)value; }
		}

		object IBillIt.UserData
		{
			get { return this.userData; }
			set { this.userData = value; }
		}

		string IBillIt.TraceFile
		{
			get { return this.TraceFile; }
			set { this.TraceFile = value; }
		}

		int IBillIt.TraceLevel
		{
			// A plain cast in both directions, so the COM int values follow the numbering of
			// System.Diagnostics.TraceLevel.
			get { return (int)this.TraceLevel; }
			set { this.TraceLevel = (TraceLevel)value; }
		}

		string IBillIt.TraceExceptionType
		{
			get { return this.TraceExceptionType; }
		}

		string IBillIt.TraceExceptionMessage
		{
			get { return this.TraceExceptionMessage; }
		}

		ArrayList IBillIt.TraceMessages
		{
			get { return this.TraceMessages; }
		}

		bool IBillIt.IsLicenseKeyValid
		{
			get { return this.IsLicenseKeyValid; }
		}

		string IBillIt.LicenseKeyFilePath
		{
			get { return this.LicenseKeyFilePath; }
		}

		ISubscription IBillIt.CreateSubscription(int RequestType)
		{
			// The int is cast to SubscriptionRequestType without a range check, as are the other
			// int codes in these interface members.
			return this.CreateSubscription((SubscriptionRequestType)RequestType);
		}

		IResponse IBillIt.SubmitSubscription(
			int IntervalUnit,
			int IntervalLength,
			DateTime StartDate,
			int TotalOccurrences,
			decimal Amount,
			string FirstName,
			string LastName,
			string CreditCardNumber,
			DateTime CreditCardExpiration)
		{
			return this.SubmitSubscription(
				(SubscriptionIntervalUnit)IntervalUnit,
				IntervalLength,
				StartDate,
				TotalOccurrences,
				Amount,
				FirstName,
				LastName,
				CreditCardNumber,
				CreditCardExpiration);
		}

		IResponse IBillIt.CancelSubscription(string SubscriptionId)
		{
			return this.CancelSubscription(SubscriptionId);
		}

		IPayment IBillIt.CreatePayment()
		{
			return this.CreatePayment();
		}

		IResponse IBillIt.SubmitCreditCardPayment(decimal Amount, string CreditCardNumber, DateTime CreditCardExpiration, string CreditCardCCV)
		{
			return this.SubmitCreditCardPayment(Amount, CreditCardNumber, CreditCardExpiration, CreditCardCCV);
		}

		IResponse IBillIt.SubmitECheckPayment(
			decimal Amount,
			string BankRoutingNumber,
			string BankAccountNumber,
			int BankAccountType,
			string BankName,
			string BankNameOnAccount,
			int CheckType)
		{
			return this.SubmitECheckPayment(
				Amount,
				BankRoutingNumber,
				BankAccountNumber,
				(BankAccountType)BankAccountType,
				BankName,
				BankNameOnAccount,
				(ECheckType)CheckType);
		}

		IResponse IBillIt.AuthorizeCreditCardPayment(decimal Amount, string CreditCardNumber, DateTime CreditCardExpiration, string CreditCardCCV)
		{
			return this.AuthorizeCreditCardPayment(Amount, CreditCardNumber, CreditCardExpiration, CreditCardCCV);
		}

		IResponse IBillIt.AuthorizeECheckPayment(
			decimal Amount,
			string BankRoutingNumber,
			string BankAccountNumber,
			int BankAccountType,
			string BankName,
			string BankNameOnAccount,
			int CheckType)
		{
			return this.AuthorizeECheckPayment(
				Amount,
				BankRoutingNumber,
				BankAccountNumber,
				(BankAccountType)BankAccountType,
				BankName,
				BankNameOnAccount,
				(ECheckType)CheckType);
		}

		IResponse IBillIt.CaptureAuthorizedPayment(string TransactionId)
		{
			return this.CaptureAuthorizedPayment(TransactionId);
		}

		IResponse IBillIt.VoidPayment(string TransactionId)
		{
			return this.VoidPayment(TransactionId);
		}

		IPayment IBillIt.CreateCPPayment()
		{
			return this.CreateCPPayment();
		}

		bool IBillIt.LoadLicenseKeyFile(string licenseKeyFilePath)
		{
			return this.LoadLicenseKeyFile(licenseKeyFilePath);
		}

		bool IBillIt.SetLicenseKey(string licenseKey, string ownerName, string ownerEmail)
		{
			return this.SetLicenseKey(licenseKey, ownerName, ownerEmail);
		}

#endregion

#region internal properties
		internal ServiceProvider ServiceProvider
		{
			get { return serviceProvider; }
			set { serviceProvider = value; }
		}

		internal bool LicenseKeyIsValid
		{
			get { return licenseKey.KeyIsValid; }
		}

		internal TraceSwitch TraceConfig
		{
			get { return traceConfig; }
		}
#endregion

#region internal methods
		/// <summary>
		/// Applies the payment template to an existing object. It does nothing when either the
		/// target or the template is null, and it never creates a template.
		/// </summary>
		internal void InitializePaymentDefaults(Payment target)
		{
			Payment defaults = this.GetPaymentDefaults(false);

			if (target != null && defaults != null)
				defaults.CopyTo(target);
		}

		internal void InitializeSubscriptionDefaults(Subscription target)
		{
			Subscription defaults = this.GetSubscriptionDefaults(false);

			if (target != null && defaults != null)
				defaults.CopyTo(target);
		}
#endregion

#region private methods
		private void Initialize(string licenseKeyFilePath, string licenseKey, string ownerName, string ownerEmail)
		{
			// Versions are read first because SetLicenseKey, called later in this method, sends
			// them with the key.
			Assembly thisAssembly = Assembly.GetExecutingAssembly();

			if (null != thisAssembly)
			{
				AssemblyName assemblyName = thisAssembly.GetName();

				if (null != assemblyName)
					assemblyVersion = assemblyName.Version.ToString();

				FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(thisAssembly.Location);

				if (null != fileVersionInfo)
					fileVersion = fileVersionInfo.FileVersion;
			}

			string traceFileName = null;
			// Tracing is set up before the license work so that failures there can be logged. On a
			// configuration error, the exception's type and message are kept for
			// TraceExceptionType and TraceExceptionMessage, and traceFile stays empty.
			traceConfig = TraceHelper.ConfigureTrace("global", "I-Bill IT Global Tracing", out traceFileName);

			if (TraceHelper.ErrorOccurred)
			{
				traceExceptionType = TraceHelper.LastException.GetType().Name;
				traceExceptionDescription = TraceHelper.LastException.Message;
			}
			else
			{
				// Assigned to the field rather than through the TraceFile setter, so no file
				// listener is created here.
				traceFile = traceFileName;
			}

			if (null != traceConfig && TraceLevel.Off != traceConfig.Level)
			{
				Trace.WriteLine(String.Format(
					"******* I-Bill IT (ibillit.dll) loaded {0} {1} - TraceLevel = {2} *******",
					DateTime.Today.ToShortDateString(),
					DateTime.Now.ToShortTimeString(),
					traceConfig.Level.ToString()));
			}

			if (null != traceConfig && traceConfig.TraceVerbose)
			{
				// Paired with the Unindent and EXIT line at the end of this method, both guarded
				// by the same TraceVerbose test.
				Trace.WriteLine("ENTER BillIt.BillIt() - constructor");
				Trace.Indent();
			}

			try
			{
				merchantId = "";
				transactionKey = "";
				testMode = false;
				serviceProvider = ServiceProvider.AuthorizeNet;
				paymentDefaults = null;
				subscriptionDefaults = null;

				// License sources are tried in order: an explicit file path, then a key with owner
				// name and e-mail, all three non-empty, and finally a search through
				// FindAndLoadLicenseKeyFile if the key still is not valid. For example, a path
				// whose file leaves KeyIsValid false still falls through to the search.
				this.licenseKey = LicenseKeyFile.Instance;

				if (!String.IsNullOrEmpty(licenseKeyFilePath))
				{
					LoadLicenseKeyFile(licenseKeyFilePath);
				}
				else if (!String.IsNullOrEmpty(licenseKey) && !String.IsNullOrEmpty(ownerName) && !String.IsNullOrEmpty(ownerEmail))
				{
					SetLicenseKey(licenseKey, ownerName, ownerEmail);
				}

				if (!this.licenseKey.KeyIsValid)
				{
					this.licenseKey.FindAndLoadLicenseKeyFile(traceConfig);
				}
			}
			catch (Exception exc)
			{
				// Exceptions from setup and license loading do not escape the constructor; they
				// are written to the trace only when error tracing is on.
				if (null != traceConfig && traceConfig.TraceError)
				{
					Trace.WriteLine(String.Format("Exception {0} - {1} at:", exc.GetType().Name, exc.Message));
					Trace.WriteLine(exc.StackTrace);
				}
			}

			if (null != traceConfig && traceConfig.TraceVerbose)
			{
				Trace.Unindent();
				Trace.WriteLine("EXIT BillIt.BillIt - constructor");
			}
		}

		private Payment GetPaymentDefaults(bool createIfNull)
		{
			// With createIfNull true, a fresh template is built and marked non-submittable. With
			// false, a missing template stays null, which the Create methods treat as having no
			// defaults.
			if (paymentDefaults == null)
			{
				if (true == createIfNull)
				{
					// Like a template that was set, this one cannot be sent itself.
					paymentDefaults = CreatePayment();
					paymentDefaults.CanSubmit = false;
				}
			}
			else
			{
				// An existing template is synced with the current credentials and TestMode on
				// every fetch, so a MerchantId changed after the defaults were set still reaches
				// new payments.
				if (paymentDefaults.MerchantId != merchantId)
					paymentDefaults.MerchantId = merchantId;

				if (paymentDefaults.TransactionKey != transactionKey)
					paymentDefaults.TransactionKey = transactionKey;

				if (paymentDefaults.TestMode != testMode)
					paymentDefaults.TestMode = testMode;
			}

			return paymentDefaults;
		}

		private void SetPaymentDefaults(Payment defaults)
		{
			// A payment that already has a Response cannot become the template. The old template
			// is dropped before CreatePayment so it is not copied into the new one, and passing
			// null simply removes the defaults.
			if (defaults != null && defaults.Response != null)
				throw new InvalidOperationException("You cannot use a submitted transaction to set defaults.");

			paymentDefaults = null;

			if (defaults != null)
			{
				paymentDefaults = CreatePayment();
				paymentDefaults.CanSubmit = false;
				defaults.CopyTo(paymentDefaults);
			}
		}

		private Subscription GetSubscriptionDefaults(bool createIfNull)
		{
			if (subscriptionDefaults == null)
			{
				if (true == createIfNull)
				{
					subscriptionDefaults = CreateSubscription(SubscriptionRequestType.Create);
					subscriptionDefaults.CanSubmit = false;
				}
			}
			else
			{
				if (subscriptionDefaults.MerchantId != merchantId)
					subscriptionDefaults.MerchantId = merchantId;

				if (subscriptionDefaults.TransactionKey != transactionKey)
					subscriptionDefaults.TransactionKey = transactionKey;

				if (subscriptionDefaults.TestMode != testMode)
					subscriptionDefaults.TestMode = testMode;
			}

			return subscriptionDefaults;
		}

		private void SetSubscriptionDefaults(Subscription defaults)
		{
			if (defaults != null && defaults.Response != null)
				throw new InvalidOperationException("You cannot use a submitted transaction to set defaults.");

			// Unlike the payment setter, null still leaves a blank template of type Create, and a
			// non-null argument keeps its RequestType. The old template is cleared first so that
			// CreateSubscription does not copy it into the new one.
			subscriptionDefaults = null;

			subscriptionDefaults = CreateSubscription(defaults != null ? defaults.RequestType : SubscriptionRequestType.Create);
			subscriptionDefaults.CanSubmit = false;

			if (defaults != null)
				defaults.CopyTo(subscriptionDefaults);
		}

		private Response SubmitCreditCardRequest(PaymentRequestType requestType, decimal amount, string creditCardNumber, DateTime creditCardExpiration, string creditCardCCV)
		{
			// Starts from CreatePayment so the defaults apply, then overwrites them with the
			// arguments. PaymentMethod is not set here, so it keeps whatever value the new payment
			// or the template gives it.
			Payment creditCardPayment = this.CreatePayment();
			creditCardPayment.RequestType = requestType;
			creditCardPayment.Amount = amount;
			creditCardPayment.CreditCardNumber = creditCardNumber;
			creditCardPayment.CreditCardExpiration = creditCardExpiration;
			creditCardPayment.CreditCardCode = creditCardCCV;

			return creditCardPayment.Submit();
		}

		private Response SubmitECheckRequest(
			PaymentRequestType requestType,
			decimal amount,
			string bankRoutingNumber,
			string bankAccountNumber,
			BankAccountType accountType,
			string bankName,
			string bankNameOnAccount,
			ECheckType checkType)
		{
			Payment eCheckPayment = this.CreatePayment();
			eCheckPayment.RequestType = requestType;
			// Set explicitly, overriding any PaymentMethod copied from the defaults.
			eCheckPayment.PaymentMethod = PaymentMethod.eCheck;
			eCheckPayment.Amount = amount;
			eCheckPayment.BankRoutingNumber = bankRoutingNumber;
			eCheckPayment.BankAccountNumber = bankAccountNumber;
			eCheckPayment.BankAccountType = accountType;
			eCheckPayment.BankName = bankName;
			eCheckPayment.BankNameOnAccount = bankNameOnAccount;
			eCheckPayment.ECheckType = checkType;

			return eCheckPayment.Submit();
		}
#endregion
	}
}
