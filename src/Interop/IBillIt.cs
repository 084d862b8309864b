/*
 * Defines the main COM entry interface: credentials and TestMode, default payment and subscription
 * objects, tracing settings and results, and license-key checks. It also has factory and one-call
 * methods that return IPayment, ISubscription or IResponse. Because it is IDispatch-only, scripts
 * reach members by name at run time, so renaming a member breaks callers even though nothing fails
 * to compile.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BraneLia.BillIt.Interop {

  /// <summary>
  /// Encapsulates common, basic parameter settings and user-input values regarding the submission of payments. Provides properties for defining payment attributes, as well as methods for submitting the payment to a payment processing service and subsequently viewing the response and its contained values.
  /// </summary>
  [ComVisible(true)]
  [Guid("232973E8-DFBA-43ae-9ACD-7EE6CC7071F0"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IBillIt {

    string MerchantId { get; set; }

    string TransactionKey { get; set; }

    bool TestMode { get; set; }

    IPayment PaymentDefaults { get; set; }

    ISubscription SubscriptionDefaults { get; set; }


    object UserData { get; set; }


    string TraceFile { get; set; }

    int TraceLevel { get; set; }


    string TraceExceptionType { get; }

    string TraceExceptionMessage { get; }


    /// <summary>
    /// ArrayList is non-generic, so its items reach COM as VARIANTs with no fixed element type.
    /// </summary>
    ArrayList TraceMessages { get; }


    bool IsLicenseKeyValid { get; }

    string LicenseKeyFilePath { get; }


    /// <summary>
    /// RequestType here and the enum-like parameters below are plain ints, so IDispatch callers
    /// pass numbers; the interface itself ties them to no particular enum.
    /// </summary>
    ISubscription CreateSubscription(int RequestType);

    /// <summary>
    /// Amount is marshalled as COM CURRENCY, a 64-bit integer scaled by 10,000, so values beyond
    /// four decimal places cannot cross the boundary.
    /// </summary>
    IResponse SubmitSubscription(int IntervalUnit, int IntervalLength, DateTime StartDate, int TotalOccurrences, [MarshalAs(UnmanagedType.Currency)]decimal Amount, string FirstName, string LastName, string CreditCardNumber, DateTime CreditCardExpiration);

    IResponse CancelSubscription(string SubscriptionId);

    IPayment CreatePayment();

    IResponse SubmitCreditCardPayment([MarshalAs(UnmanagedType.Currency)]decimal Amount, string CreditCardNumber, DateTime CreditCardExpiration, string CreditCardCCV);

    IResponse SubmitECheckPayment([MarshalAs(UnmanagedType.Currency)]decimal Amount, string BankRoutingNumber, string BankAccountNumber, int BankAccountType, string BankName, string BankNameOnAccount, int CheckType);

    IResponse AuthorizeCreditCardPayment([MarshalAs(UnmanagedType.Currency)]decimal Amount, string CreditCardNumber, DateTime CreditCardExpiration, string CreditCardCCV);

    IResponse AuthorizeECheckPayment([MarshalAs(UnmanagedType.Currency)]decimal Amount, string BankRoutingNumber, string BankAccountNumber, int BankAccountType, string BankName, string BankNameOnAccount, int CheckType);

    IResponse CaptureAuthorizedPayment(string TransactionId);

    IResponse VoidPayment(string TransactionId);

    IPayment CreateCPPayment();


    bool LoadLicenseKeyFile(string licenseKeyFilePath);

    bool SetLicenseKey(string licenseKey, string ownerName, string ownerEmail);
  }
}
