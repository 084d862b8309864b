/*
 * Holds the fixed numbers and strings used to talk to the Authorize.Net gateway. These are the
 * numeric result codes and the delimiter, encapsulator and escape characters of the delimited AIM
 * response. They also cover the root element names, schema attributes, endpoints and element names
 * used to build and read ARB subscription XML. Every member is a compile-time constant, so values
 * are fixed at build time and no class here holds state.
 */
namespace BraneLia.BillIt.AuthorizeNet {
  /// <summary>
  /// Codes run from 1 to 4, while ResultValue runs from Unknown -1 through Pending 3, so casting
  /// one straight to the other would turn Approved (1) into Declined (1 as a ResultValue).
  /// </summary>
  internal static class AimResponseCodes {

    internal const int Approved = 1;
    internal const int Declined = 2;
    internal const int Error = 3;
    internal const int Pending = 4;
  }


  internal static class AimResponseParsingConstants {

    /// <summary>
    /// The string forms match the char forms below one for one; changing one without the other
    /// leaves the two sets out of step.
    /// </summary>
    internal const string ResponseDelimiter = ",";
    internal const string ResponseEncapsulator = "|";
    internal const string EscapeVal = "\\";

    internal const char ResponseDelimiterChar = ',';
    internal const char ResponseEncapsulatorChar = '|';
    internal const char EscapeValChar = '\\';

    /// <summary>
    /// These are two-character strings, escape then escape and escape then encapsulator; the
    /// doubled backslashes are C# escapes, so EscapedEscapeVal is two characters long, not four.
    /// </summary>
    internal const string EscapedEscapeVal = "\\\\";
    internal const string EscapedEncapsulator = "\\|";
  }


  internal static class ArbResponseValues {

    /// <summary>
    /// Names looked up in ARB responses; XML names are case-sensitive, and errorResponse's value
    /// starts with a capital letter unlike its field name.
    /// </summary>
    internal const string refId = "refId";
    internal const string messages = "messages";
    internal const string resultCode = "resultCode";
    internal const string message = "message";
    internal const string code = "code";
    internal const string text = "text";
    internal const string subscriptionId = "subscriptionId";
    internal const string errorResponse = "ErrorResponse";
  }


  internal static class ArbRootElementConstants {

    internal const string ARBCreateSubscriptionRequest = "ARBCreateSubscriptionRequest";
    internal const string ARBCancelSubscriptionRequest = "ARBCancelSubscriptionRequest";
    internal const string ARBUpdateSubscriptionRequest = "ARBUpdateSubscriptionRequest";
  }


  internal static class ArbSchemaConstants {

    /// <summary>
    /// Attribute names and namespace values for the XML Schema and XML Schema instance standards;
    /// ArbSchemaPath is a relative path string, not an absolute namespace.
    /// </summary>
    internal const string xmlns = "xmlns";
    internal const string xmlns_xsi = "xmlns:xsi";
    internal const string xmlns_xsd = "xmlns:xsd";

    internal const string SchemaInstancePath = "http://www.w3.org/2001/XMLSchema-instance";
    internal const string XsdSchemaPath = "http://www.w3.org/2001/XMLSchema";
    internal const string ArbSchemaPath = "AnetApi/xml/v1/schema/AnetApiSchema.xsd";
  }


  internal static class ArbUris {

    /// <summary>
    /// DefaultApi holds the same text as LiveApi, so anything using the default reaches the live
    /// gateway, not the test one.
    /// </summary>
    internal const string TestApi = "https://apitest.authorize.net/xml/v1/request.api";
    internal const string LiveApi = "https://api.authorize.net/xml/v1/request.api";
    internal const string DefaultApi = "https://api.authorize.net/xml/v1/request.api";
  }


  internal static class ArbXmlConstants {

    /// <summary>
    /// Each constant's value is exactly its field name, so renaming a field leaves the XML
    /// unchanged, while editing a value changes a case-sensitive element name.
    /// </summary>
    internal const string accountType = "accountType";
    internal const string accountNumber = "accountNumber";
    internal const string address = "address";
    internal const string amount = "amount";
    internal const string bankAccount = "bankAccount";
    internal const string bankName = "bankName";
    internal const string billTo = "billTo";
    internal const string cardNumber = "cardNumber";
    internal const string city = "city";
    internal const string company = "company";
    internal const string country = "country";
    internal const string creditCard = "creditCard";
    internal const string customer = "customer";
    internal const string dateOfBirth = "dateOfBirth";
    internal const string description = "description";
    internal const string driversLicense = "driversLicense";
    internal const string echeckType = "echeckType";
    internal const string email = "email";
    internal const string expirationDate = "expirationDate";
    internal const string faxNumber = "faxNumber";
    internal const string firstName = "firstName";
    internal const string id = "id";
    internal const string interval = "interval";
    internal const string invoiceNumber = "invoiceNumber";
    internal const string lastName = "lastName";
    internal const string length = "length";
    internal const string merchantAuthentication = "merchantAuthentication";
    internal const string name = "name";
    internal const string nameOnAccount = "nameOnAccount";
    internal const string number = "number";
    internal const string order = "order";
    internal const string payment = "payment";
    internal const string paymentSchedule = "paymentSchedule";
    internal const string phoneNumber = "phoneNumber";
    internal const string refId = "refId";
    internal const string routingNumber = "routingNumber";
    internal const string shipTo = "shipTo";
    internal const string startDate = "startDate";
    internal const string state = "state";
    internal const string subscription = "subscription";
    internal const string subscriptionId = "subscriptionId";
    internal const string taxId = "taxId";
    internal const string totalOccurrences = "totalOccurrences";
    internal const string transactionKey = "transactionKey";
    internal const string trialAmount = "trialAmount";
    internal const string trialOccurrences = "trialOccurrences";
    internal const string type = "type";
    internal const string unit = "unit";
    internal const string zip = "zip";
  }
}
