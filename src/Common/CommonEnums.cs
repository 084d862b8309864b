/*
 * Internal enums naming the keys, data formats and rules that the billing interfaces use, plus one
 * registry path. RequestValueId keys both IBillingRequest.SetProperty and its Constraints
 * dictionary, MetaValueId keys SetMetaValue, and ServiceRequestType picks what
 * IBillingService.CreateRequest builds. Each enum starts with Unknown at 0, so a
 * default-initialized field reads as Unknown.
 */
using System;

namespace BraneLia.BillIt.Common {

  internal enum MetaValueId {
    Unknown,
    IsCardPresentPayment
  }


  internal static class RegistryConstants {

    /// <summary>
    /// The doubled backslashes are C# escapes; the stored path has single backslashes between its
    /// three parts.
    /// </summary>
    internal const string IBillItRegistryKey = "Software\\BraneLia\\IBillIt";
  }


  /// <summary>
  /// String-length and int checks come in Min, Max and MinMax forms, so a rule with both bounds is
  /// one entry rather than two.
  /// </summary>
  internal enum RequestValueConstraintType {
    Unknown,
    StringLengthMin,
    StringLengthMax,
    StringLengthMinMax,
    StringPattern,
    IntMin,
    IntMax,
    IntMinMax,
    Required
  }


  internal enum RequestValueDataType {
    Unknown,
    Text,
    EscapedText,
    IntValue,
    MoneyValue,
    YearMonthDay,
    YearMonth,
    MonthYear,
    EnumValue,
    MultiString,
    YesNo,
    TrueFalse
  }


  /// <summary>
  /// Members are in alphabetical order with no explicit values, so inserting one in the middle
  /// renumbers every later member; any numeric value saved earlier would then point at a different
  /// field.
  /// </summary>
  internal enum RequestValueId {
    Unknown,
    Amount,
    AuthorizationCode,
    BankAccountNumber,
    BankAccountType,
    BankName,
    BankNameOnAccount,
    BankRoutingNumber,
    BillToAddress,
    BillToCity,
    BillToCompany,
    BillToCountry,
    BillToFirstName,
    BillToLastName,
    BillToState,
    BillToZip,
    CPResponseFormat,
    CPVersion,
    CreditCardAuthenticationIndicator,
    CreditCardAuthenticationValue,
    CreditCardCode,
    CreditCardExpiration,
    CreditCardNumber,
    CurrencyCode,
    CustomerDriversLicenseDateOfBirth,
    CustomerDriversLicenseNumber,
    CustomerDriversLicenseState,
    CustomerEmail,
    CustomerFaxNumber,
    CustomerIP,
    CustomerId,
    CustomerNotify,
    CustomerPhoneNumber,
    CustomerTaxId,
    CustomerType,
    DelimitData,
    DelimiterChar,
    DeviceType,
    DuplicateCheckTimeout,
    Duty,
    DutyAmount,
    DutyDescription,
    DutyName,
    ECheckType,
    EncapsulateChar,
    Freight,
    FreightAmount,
    FreightDescription,
    FreightName,
    IsRecurringBilling,
    IsTaxExempt,
    MarketType,
    MerchantEmail,
    MerchantId,
    OrderDescription,
    OrderInvoiceNumber,
    OrderLineItemDescription,
    OrderLineItemID,
    OrderLineItemIsTaxable,
    OrderLineItemName,
    OrderLineItemQuantity,
    OrderLineItemUnitPrice,
    OrderLineItems,
    PaymentMethod,
    PurchaseOrderNumber,
    RelayResponse,
    RequestType,
    ShipToAddress,
    ShipToCity,
    ShipToCompany,
    ShipToCountry,
    ShipToFirstName,
    ShipToLastName,
    ShipToState,
    ShipToZip,
    SubscriptionId,
    SubscriptionIntervalLength,
    SubscriptionIntervalUnit,
    SubscriptionName,
    SubscriptionReferenceId,
    SubscriptionStartDate,
    SubscriptionTotalOccurrences,
    SubscriptionTrialAmount,
    SubscriptionTrialOccurrences,
    Tax,
    TaxAmount,
    TaxDescription,
    TaxName,
    TestMode,
    Track1,
    Track2,
    TransactionId,
    TransactionKey,
    UserRef,
    Version
  }


  internal enum ServiceRequestType {
    Unknown,
    CreateSubscription,
    UpdateSubscription,
    CancelSubscription,
    Payment
  }
}
