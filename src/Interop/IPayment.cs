/*
 * Declares the COM view of one payment request. It covers gateway and credentials, amount and
 * method, card, bank and track data, customer and address details, and order data with line items.
 * It also holds tax, freight and duty collections, plus Submit, which returns an IResponse, and
 * helpers for totals and copying addresses. TestMode, MerchantId and TransactionKey are read-only
 * here while IBillIt exposes setters for them, and Parent leads back to an IBillIt.
 */
namespace BraneLia.BillIt.Interop {

  using System;
  using System.Runtime.InteropServices;


  [ComVisible(true)]
  [Guid("10A46928-CC60-42f7-820B-5347B8992CD4"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IPayment {

    IBillIt Parent { get; }


    string RequestText { get; }

    IResponse Response { get; }


    bool TestMode { get; }

    string GatewayUrl { get; set; }


    string MerchantId { get; }

    string TransactionKey { get; }


    int DuplicateCheckTimeout { get; set; }


    decimal Amount {
      [return: MarshalAs(UnmanagedType.Currency)] get;
      [param: MarshalAs(UnmanagedType.Currency)] set;
    }

    string CurrencyCode { get; set; }

    /// <summary>
    /// Several choices, such as RequestType, PaymentMethod, BankAccountType, ECheckType,
    /// CustomerType, CustomerNotify, MarketType and DeviceType, are ints, so IDispatch callers set
    /// plain numbers and no enum type has to be shared across COM.
    /// </summary>
    int RequestType { get; set; }

    int PaymentMethod { get; set; }


    string TransactionId { get; set; }

    string AuthorizationCode { get; set; }

    bool IsRecurringBilling { get; set; }


    string CreditCardNumber { get; set; }

    DateTime CreditCardExpiration { get; set; }

    string CreditCardCode { get; set; }


    string CreditCardAuthenticationIndicator { get; set; }

    string CreditCardAuthenticationValue { get; set; }


    string BankRoutingNumber { get; set; }

    string BankAccountNumber { get; set; }

    int BankAccountType { get; set; }

    string BankName { get; set; }

    string BankNameOnAccount { get; set; }


    int ECheckType { get; set; }


    string MerchantEmail { get; set; }


    string CustomerId { get; set; }

    int CustomerType { get; set; }

    IAddress CustomerBillTo { get; }

    IAddress CustomerShipTo { get; }

    string CustomerEmail { get; set; }

    int CustomerNotify { get; set; }

    string CustomerPhone { get; set; }

    string CustomerFax { get; set; }

    string CustomerIP { get; set; }

    string CustomerTaxId { get; set; }

    string CustomerDriversLicenseNumber { get; set; }

    string CustomerDriversLicenseState { get; set; }

    DateTime CustomerDriversLicenseDOB { get; set; }


    string OrderInvoiceNumber { get; set; }

    string OrderDescription { get; set; }

    IOrderLineItems OrderLineItems { get; }


    string PurchaseOrderNumber { get; set; }


    bool IsTaxExempt { get; set; }

    IExtendedAmounts Tax { get; }

    IExtendedAmounts Freight { get; }

    IExtendedAmounts Duty { get; }


    object UserData { get; set; }

    int MarketType { get; set; }

    int DeviceType { get; set; }


    string UserRef { get; set; }

    string Track1 { get; set; }

    string Track2 { get; set; }


    IResponse Submit();

    /// <summary>
    /// The four flags name the line-item collection and the three extended-amount collections; the
    /// result is CURRENCY-marshalled, so it carries at most four decimal places.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Currency)]
    decimal CalculateTotalAmount(bool IncludeOrderLineItems, bool IncludeTax, bool IncludeFreight, bool IncludeDuty);

    void CopyBillToToShipTo();


    void Clear();

    void Reset();
  }
}
