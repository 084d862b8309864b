/*
 * Builds a form-encoded payment request for a gateway, posts it over HTTP and wraps the reply in
 * an AimResponse. Initialize (or Clear) must run before anything else: it lazily builds the shared
 * static field schema and enum text tables, starts an empty request body, and writes the protocol
 * fields for either the card-present or the card-not-present mode chosen earlier through
 * SetMetaValue. Each SetProperty call looks up the field's descriptor, converts the value to text
 * by its data type, and appends "name=value" to the body, keeping the login id and amount for the
 * response. Submit then posts the body to GatewayUri and hands this request and the raw reply text
 * to AimResponse.
 */
namespace BraneLia.BillIt.AuthorizeNet
{
  using BraneLia.BillIt.Common;
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Net;
  using System.Text;
  using System.Xml.Serialization;

  /// <summary>
  /// Holds one request's body between Initialize and Submit; an instance can be reused by calling
  /// Clear, which rebuilds the body from scratch.
  /// </summary>
  internal class AimPaymentRequest : IBillingRequest
  {
    /// <summary>
    /// Field descriptors keyed by RequestValueId, built by the first Initialize call on any
    /// instance and shared by every instance afterwards.
    /// </summary>
    private static RequestValueDescriptors schema;
    /// <summary>
    /// Per-field tables mapping integer enum values to the text sent; like schema, built once and
    /// shared by all instances.
    /// </summary>
    private static EnumTextMaps textMaps;

    /// <summary>
    /// The form body being built; each SetProperty call appends to it, and Initialize replaces it
    /// with a new empty builder.
    /// </summary>
    StringBuilder requestText;
    /// <summary>
    /// Selects the card-present branch in Initialize; a change made through SetMetaValue only takes
    /// effect on the next Initialize or Clear.
    /// </summary>
    bool isCpPayment;
    Uri gatewayUri;
    /// <summary>
    /// Unescaped texts of the MerchantId and Amount fields as last set, exposed to the response
    /// through LoginId and Amount.
    /// </summary>
    string loginId;
    string amount;
    #region Constructor and Properties

    /// <summary>
    /// Starts in card-not-present mode; no body or schema exists until Initialize runs.
    /// </summary>
    internal AimPaymentRequest()
    {
      isCpPayment = false;
    }

    /// <summary>
    /// Initialize and Clear overwrite this with the current mode's default gateway, so a custom
    /// gateway must be assigned after them and before Submit.
    /// </summary>
    public Uri GatewayUri
    {
      get
      {
        return gatewayUri;
      }
      set
      {
        gatewayUri = value;
      }
    }

    /// <summary>
    /// Each read builds a new Uri; neither this nor DefaultTestGateway changes GatewayUri, so the
    /// caller must assign one to switch gateways.
    /// </summary>
    public Uri DefaultLiveGateway
    {
      get
      {
        return new Uri(AimUris.LiveCNPApi);
      }
    }

    public Uri DefaultTestGateway
    {
      get
      {
        return new Uri(AimUris.TestCNPApi);
      }
    }

    /// <summary>
    /// Valid only after Initialize has created the builder; the text is the body exactly as Submit
    /// will post it.
    /// </summary>
    public string RequestText
    {
      get
      {
        return requestText.ToString();
      }
    }

    /// <summary>
    /// Returns the table held by AimRequestValueConstraints rather than anything built per
    /// instance.
    /// </summary>
    public Dictionary<RequestValueId, RequestValueConstraint> Constraints
    {
      get
      {
        return AimRequestValueConstraints.Constraints;
      }
    }
    #endregion

    /// <summary>
    /// Order matters here: the schema and text maps must exist and the body must be empty before
    /// the SetProperty calls below, because SetProperty looks up the schema and appends to the
    /// body.
    /// </summary>
    public void Initialize()
    {
      if (schema == null)
      {
        schema = CreatePaymentSchema();
      }

      if (textMaps == null)
      {
        textMaps = CreateEnumTextMaps();
      }

      // A new builder drops every field set earlier, which is how Clear resets the request;
      // loginId and amount are not reset and keep their last values.
      requestText = new StringBuilder();
      
      // The card-present branch writes CPVersion and CPResponseFormat, and the other branch writes
      // Version, DelimitData and RelayResponse, so the body always starts with the fields of the
      // chosen mode.
      if (isCpPayment)
      {
        gatewayUri = new Uri(AimUris.DefaultCPApi);
        SetProperty(RequestValueId.CPVersion, "1.0");
        SetProperty(RequestValueId.CPResponseFormat, 1);
      }
      else
      {
        gatewayUri = new Uri(AimUris.DefaultCNPApi);
        SetProperty(RequestValueId.Version, "3.1");
        SetProperty(RequestValueId.DelimitData, true);
        SetProperty(RequestValueId.RelayResponse, false);
      }
      // Both modes send the delimiter and encapsulator constants shared with response parsing, so
      // the reply is split on the characters the parser expects.
      SetProperty(RequestValueId.DelimiterChar, AimResponseParsingConstants.ResponseDelimiter);
      SetProperty(RequestValueId.EncapsulateChar, AimResponseParsingConstants.ResponseEncapsulator);
    }

    /// <summary>
    /// Converts value to text by the descriptor's data type and appends it to the body. It throws
    /// BillItInternalException for an id missing from the schema, a value of the wrong runtime
    /// type, or an unknown data type. Setting the same id twice appends the field twice.
    /// </summary>
    public void SetProperty(RequestValueId id, object value)
    {
      RequestValueDescriptor descriptor;
      string text = null;
      // Cleared only for MultiString, whose text is appended without URI escaping.
      bool escapeText = true;


      if (!schema.ContainsKey(id))
      {
        throw new BillItInternalException("Unknown value key.");
      }
      descriptor = schema[id];

      switch (descriptor.DataType)
      {
        // Text is URI-escaped later but otherwise sent unchanged; a null value fails the type
        // check, while an empty string passes and is then skipped.
        case RequestValueDataType.Text:
          if (!(value is string))
          {
            throw new BillItInternalException(String.Format("{0} must be a string.", descriptor.ElementName));
          }
          text = (string)value;
          break;
        case RequestValueDataType.EscapedText:
          if (!(value is string))
          {
            throw new BillItInternalException(String.Format("{0} must be a string.", descriptor.ElementName));
          }
          // Escape sequences are replaced before encapsulators, so any escape sequence that the
          // second replacement inserts is not doubled by the first.
          text = ((string)value).Replace(AimResponseParsingConstants.EscapeVal, AimResponseParsingConstants.EscapedEscapeVal);
          text = text.Replace(AimResponseParsingConstants.ResponseEncapsulator, AimResponseParsingConstants.EscapedEncapsulator);
          break;
        case RequestValueDataType.EnumValue:
          // Accepts a boxed int or a value whose type derives directly from System.Enum; the
          // integer then goes through GetTextForEnumValue, and an unmapped value yields empty
          // text.
          if (!(value is int) && String.Compare(value.GetType().BaseType.FullName, "System.Enum") != 0)
          {
            throw new BillItInternalException(String.Format("{0} must be an enum or integer.", descriptor.ElementName));
          }
          text = GetTextForEnumValue(id, (int)value);
          break;
        case RequestValueDataType.IntValue:
          if (!(value is int))
          {
            throw new BillItInternalException(String.Format("{0} must be a 32-bit integer value.", descriptor.ElementName));
          }
          text = ((int)value).ToString();
          break;
        case RequestValueDataType.MoneyValue:
          if (!(value is decimal))
          {
            throw new BillItInternalException(String.Format("{0} must be a Decimal value.", descriptor.ElementName));
          }
          // Invariant culture keeps a period as the decimal separator whatever the thread culture;
          // a decimal keeps its scale, so 12.50m becomes "12.50" and 5m becomes "5".
          text = ((decimal)value).ToString(CultureInfo.InvariantCulture);
          break;
        case RequestValueDataType.YearMonthDay:
          if (!(value is DateTime))
          {
            throw new BillItInternalException(String.Format("{0} must be a DateTime value.", descriptor.ElementName));
          }
          // The year is padded to four digits and the month and day to two, joined by hyphens;
          // month 3 and day 7 appear as "03" and "07".
          DateTime yearMonthDayValue = (DateTime)value;
          text = String.Format("{0}-{1}-{2}",
            yearMonthDayValue.Year.ToString("D4"),
            yearMonthDayValue.Month.ToString("D2"),
            yearMonthDayValue.Day.ToString("D2"));
          break;
        case RequestValueDataType.YearMonth:
          if (!(value is DateTime))
          {
            throw new BillItInternalException(String.Format("{0} must be a DateTime value.", descriptor.ElementName));
          }
          DateTime yearMonthValue = (DateTime)value;
          text = String.Format("{0}-{1}",
            yearMonthValue.Year.ToString("D4"),
            yearMonthValue.Month.ToString("D2"));
          break;
        // Unlike YearMonth, the month comes first: month 3 gives "03-" followed by the four-digit
        // year.
        case RequestValueDataType.MonthYear:
          if (!(value is DateTime))
          {
            throw new BillItInternalException(String.Format("{0} must be a DateTime value.", descriptor.ElementName));
          }
          DateTime monthYearValue = (DateTime)value;
          text = String.Format("{0}-{1}",
            monthYearValue.Month.ToString("D2"),
            monthYearValue.Year.ToString("D4"));
          break;
        // MultiString text goes into the body as given, so characters such as "&" or "=" in it are
        // not encoded here and act as form syntax.
        case RequestValueDataType.MultiString:
          if (!(value is string))
          {
            throw new BillItInternalException(String.Format("{0} must be a string.", descriptor.ElementName));
          }
          text = (string)value;
          escapeText = false;
          break;
        case RequestValueDataType.YesNo:
          if (!(value is bool))
          {
            throw new BillItInternalException(String.Format("{0} must be a string.", descriptor.ElementName));
          }
          // YesNo and TrueFalse differ only in the words sent; both accept only bool values.
          text = (bool)value ? "YES" : "NO";
          break;
        case RequestValueDataType.TrueFalse:
          if (!(value is bool))
          {
            throw new BillItInternalException(String.Format("{0} must be a string.", descriptor.ElementName));
          }
          text = (bool)value ? "TRUE" : "FALSE";
          break;
        default:
          throw new BillItInternalException(String.Format("Unknown RequestValueDataType on RequestValueId {0}", descriptor.ElementName));
      }

      // Null or empty text, such as an enum value with no mapping, adds nothing to the body and
      // leaves loginId and amount unchanged.
      if (!String.IsNullOrEmpty(text))
      {
        // Fields after the first are joined with "&"; the first field of a new body has no
        // separator and reads "name=value".
        string leadChars = (requestText.Length == 0) ? "" : "&";
        // Uri.EscapeDataString percent-encodes reserved characters, so a space becomes "%20" and
        // "&" becomes "%26".
        string escapedText = escapeText ? Uri.EscapeDataString(text) : text;
        requestText.Append(String.Format("{0}{1}={2}", leadChars, descriptor.ElementName, escapedText));

        // Save values needed for settlement posting
        switch (descriptor.Id)
        {
          // The stored text is taken before URI escaping, so the response sees the plain value
          // rather than the encoded one.
          case RequestValueId.MerchantId:
            loginId = text;
            break;
          case RequestValueId.Amount:
            amount = text;
            break;
        }
      }
    }

    /// <summary>
    /// Only IsCardPresentPayment is handled and other ids are ignored; its value must be a boxed
    /// bool, and it changes nothing until Initialize or Clear runs again.
    /// </summary>
    public void SetMetaValue(MetaValueId valueId, object value)
    {
      switch (valueId)
      {
        case MetaValueId.IsCardPresentPayment:
          isCpPayment = (bool)value;
          break;
      }
    }

    /// <summary>
    /// Rebuilds the body with only the protocol fields of the current mode and resets GatewayUri to
    /// that mode's default.
    /// </summary>
    public void Clear()
    {
      Initialize();
    }

    /// <summary>
    /// Requires Initialize to have run. Writes the whole body, then reads the whole reply as text;
    /// exceptions from the network calls propagate to the caller.
    /// </summary>
    public IBillingResponse Submit()
    {
      // Initialize always sets a gateway, so this fires only when Initialize never ran or
      // GatewayUri was set to null afterwards.
      if (null == GatewayUri)
      {
        throw new InvalidOperationException("The Gateway URL has not been set.  Cannot submit the transaction.");
      }

      string requestText = this.requestText.ToString();

      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(gatewayUri.ToString());
      request.Method = "POST";
      request.ContentLength = requestText.Length;
      request.ContentType = "application/x-www-form-urlencoded";

      StreamWriter writer = null;
      try
      {
        // The request stream is written and closed before GetResponse, since the body must be
        // complete before the reply is requested.
        writer = new StreamWriter(request.GetRequestStream());
        writer.Write(requestText);
      }
      finally
      {
        if (writer != null)
        {
          writer.Close();
        }
      }

      HttpWebResponse response = null;
      string responseText = string.Empty;
      try
      {
        // GetResponse throws WebException for network failures and error HTTP statuses; such an
        // exception leaves Submit without building a response.
        response = (HttpWebResponse)request.GetResponse();
        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
        {
          responseText = reader.ReadToEnd();
          reader.Close();
        }
      }
      finally
      {
        // Closing the response in finally releases the connection even when reading the stream
        // fails.
        if (response != null)
        {
          response.Close();
        }
      }


      // The response receives this request, through which it can read LoginId and Amount, plus the
      // full reply text.
      return new AimResponse(this, responseText);
    }

    /// <summary>
    /// Set by SetProperty for MerchantId and also writable directly; assigning it does not change
    /// the body.
    /// </summary>
    internal string LoginId
    {
      get
      {
        return loginId;
      }
      set
      {
        loginId = value;
      }
    }

    /// <summary>
    /// Holds the Amount text as formatted by SetProperty, for example "12.50"; assigning it
    /// directly does not change the body.
    /// </summary>
    internal string Amount
    {
      get
      {
        return amount;
      }
      set
      {
        amount = value;
      }
    }

    #region Private Methods
    /// <summary>
    /// Looks up the field's table, then the value within it, and returns empty text when either is
    /// missing, so SetProperty omits the field; for example PaymentMethod with PaymentMethod.eCheck
    /// gives "ECHECK".
    /// </summary>
    private string GetTextForEnumValue(RequestValueId id, int enumValue)
    {
      string text = string.Empty;

      EnumTextMaps mapping = textMaps;
      if (mapping != null && mapping.ContainsKey(id))
      {
        EnumTextValues maps = mapping[id];
        if (maps != null && maps.ContainsKey(enumValue))
        {
          text = maps[enumValue];
        }
      }

      return text;
    }

    /// <summary>
    /// Builds a new table on each call, though Initialize keeps only the first one. Each entry
    /// pairs an id with its form field name from AimConstants and, where given, a data type;
    /// entries built with two arguments take the descriptor's default type. An id absent here makes
    /// SetProperty throw.
    /// </summary>
    internal static RequestValueDescriptors CreatePaymentSchema()
    {
      RequestValueDescriptors schema = new RequestValueDescriptors();
      schema.Add(RequestValueId.Version,
        new RequestValueDescriptor(RequestValueId.Version, AimConstants.Version));
      schema.Add(RequestValueId.CPVersion,
        new RequestValueDescriptor(RequestValueId.CPVersion, AimConstants.CPVersion));
      schema.Add(RequestValueId.DelimitData,
        new RequestValueDescriptor(RequestValueId.DelimitData, AimConstants.DelimitData,
        RequestValueDataType.TrueFalse));
      schema.Add(RequestValueId.CPResponseFormat,
        new RequestValueDescriptor(RequestValueId.CPResponseFormat, AimConstants.CPResponseFormat,
        RequestValueDataType.IntValue));
      schema.Add(RequestValueId.RelayResponse,
        new RequestValueDescriptor(RequestValueId.RelayResponse,
        AimConstants.RelayResponse, RequestValueDataType.TrueFalse));
      schema.Add(RequestValueId.TestMode,
        new RequestValueDescriptor(RequestValueId.TestMode, AimConstants.TestRequest,
        RequestValueDataType.TrueFalse));
      schema.Add(RequestValueId.MerchantId,
        new RequestValueDescriptor(RequestValueId.MerchantId, AimConstants.MerchantId));
      schema.Add(RequestValueId.TransactionKey,
        new RequestValueDescriptor(RequestValueId.TransactionKey, AimConstants.TransactionKey));
      schema.Add(RequestValueId.DelimiterChar,
        new RequestValueDescriptor(RequestValueId.DelimiterChar, AimConstants.DelimiterChar));
      schema.Add(RequestValueId.EncapsulateChar,
        new RequestValueDescriptor(RequestValueId.EncapsulateChar, AimConstants.EncapsulateChar));
      schema.Add(RequestValueId.DuplicateCheckTimeout,
        new RequestValueDescriptor(RequestValueId.DuplicateCheckTimeout,
        AimConstants.DuplicateCheckTimeout,
        RequestValueDataType.IntValue));
      schema.Add(RequestValueId.Amount, new RequestValueDescriptor(RequestValueId.Amount,
        AimConstants.Amount, RequestValueDataType.MoneyValue));
      schema.Add(RequestValueId.CurrencyCode,
        new RequestValueDescriptor(RequestValueId.CurrencyCode, AimConstants.CurrencyCode));
      schema.Add(RequestValueId.RequestType,
        new RequestValueDescriptor(RequestValueId.RequestType, AimConstants.RequestType,
        RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.PaymentMethod,
        new RequestValueDescriptor(RequestValueId.PaymentMethod, AimConstants.PaymentMethod,
        RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.TransactionId,
        new RequestValueDescriptor(RequestValueId.TransactionId, AimConstants.TransactionId));
      schema.Add(RequestValueId.AuthorizationCode,
        new RequestValueDescriptor(RequestValueId.AuthorizationCode, AimConstants.AuthorizationCode));
      schema.Add(RequestValueId.IsRecurringBilling,
        new RequestValueDescriptor(RequestValueId.IsRecurringBilling,
        AimConstants.IsRecurringBilling, RequestValueDataType.YesNo));
      schema.Add(RequestValueId.CreditCardNumber,
        new RequestValueDescriptor(RequestValueId.CreditCardNumber,
        AimConstants.CreditCardNumber));
      schema.Add(RequestValueId.CreditCardExpiration,
        new RequestValueDescriptor(RequestValueId.CreditCardExpiration,
        AimConstants.CreditCardExpiration, RequestValueDataType.MonthYear));
      schema.Add(RequestValueId.CreditCardCode,
        new RequestValueDescriptor(RequestValueId.CreditCardCode, AimConstants.CreditCardCode));
      schema.Add(RequestValueId.CreditCardAuthenticationIndicator,
        new RequestValueDescriptor(RequestValueId.CreditCardAuthenticationIndicator,
        AimConstants.CreditCardAuthenticationIndicator));
      schema.Add(RequestValueId.CreditCardAuthenticationValue,
        new RequestValueDescriptor(RequestValueId.CreditCardAuthenticationValue,
        AimConstants.CreditCardAuthenticationValue));
      schema.Add(RequestValueId.BankRoutingNumber,
        new RequestValueDescriptor(RequestValueId.BankRoutingNumber,
        AimConstants.BankRoutingNumber));
      schema.Add(RequestValueId.BankAccountNumber,
        new RequestValueDescriptor(RequestValueId.BankAccountNumber,
        AimConstants.BankAccountNumber));
      schema.Add(RequestValueId.BankAccountType,
        new RequestValueDescriptor(RequestValueId.BankAccountType,
        AimConstants.BankAccountType, RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.BankName,
        new RequestValueDescriptor(RequestValueId.BankName,
        AimConstants.BankName));
      schema.Add(RequestValueId.BankNameOnAccount,
        new RequestValueDescriptor(RequestValueId.BankNameOnAccount,
        AimConstants.BankNameOnAccount));
      schema.Add(RequestValueId.ECheckType,
        new RequestValueDescriptor(RequestValueId.ECheckType,
        AimConstants.ECheckType, RequestValueDataType.EnumValue));
      // Free-form customer, address and order text uses EscapedText, which escapes the escape and
      // encapsulator characters before URI encoding.
      schema.Add(RequestValueId.MerchantEmail,
        new RequestValueDescriptor(RequestValueId.MerchantEmail,
        AimConstants.MerchantEmail, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerId,
        new RequestValueDescriptor(RequestValueId.CustomerId,
        AimConstants.CustomerId, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerType,
        new RequestValueDescriptor(RequestValueId.CustomerType,
        AimConstants.CustomerType, RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.BillToFirstName,
        new RequestValueDescriptor(RequestValueId.BillToFirstName,
        AimConstants.BillToFirstName, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToLastName,
        new RequestValueDescriptor(RequestValueId.BillToLastName,
        AimConstants.BillToLastName, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToCompany,
        new RequestValueDescriptor(RequestValueId.BillToCompany,
        AimConstants.BillToCompany, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToAddress,
        new RequestValueDescriptor(RequestValueId.BillToAddress,
        AimConstants.BillToAddress, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToCity,
        new RequestValueDescriptor(RequestValueId.BillToCity,
        AimConstants.BillToCity, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToState,
        new RequestValueDescriptor(RequestValueId.BillToState,
        AimConstants.BillToState, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToZip,
        new RequestValueDescriptor(RequestValueId.BillToZip,
        AimConstants.BillToZip, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToCountry,
        new RequestValueDescriptor(RequestValueId.BillToCountry,
        AimConstants.BillToCountry, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToFirstName,
        new RequestValueDescriptor(RequestValueId.ShipToFirstName,
        AimConstants.ShipToFirstName, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToLastName,
        new RequestValueDescriptor(RequestValueId.ShipToLastName,
        AimConstants.ShipToLastName, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToCompany,
        new RequestValueDescriptor(RequestValueId.ShipToCompany,
        AimConstants.ShipToCompany, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToAddress,
        new RequestValueDescriptor(RequestValueId.ShipToAddress,
        AimConstants.ShipToAddress, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToCity,
        new RequestValueDescriptor(RequestValueId.ShipToCity,
        AimConstants.ShipToCity, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToState,
        new RequestValueDescriptor(RequestValueId.ShipToState,
        AimConstants.ShipToState, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToZip,
        new RequestValueDescriptor(RequestValueId.ShipToZip,
        AimConstants.ShipToZip, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToCountry,
        new RequestValueDescriptor(RequestValueId.ShipToCountry,
        AimConstants.ShipToCountry, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerEmail,
        new RequestValueDescriptor(RequestValueId.CustomerEmail,
        AimConstants.CustomerEmail, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerNotify,
        new RequestValueDescriptor(RequestValueId.CustomerNotify,
        AimConstants.CustomerNotify, RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.CustomerPhoneNumber,
        new RequestValueDescriptor(RequestValueId.CustomerPhoneNumber,
        AimConstants.CustomerPhoneNumber, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerFaxNumber,
        new RequestValueDescriptor(RequestValueId.CustomerFaxNumber,
        AimConstants.CustomerFaxNumber, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerIP,
        new RequestValueDescriptor(RequestValueId.CustomerIP,
        AimConstants.CustomerIP));
      schema.Add(RequestValueId.CustomerTaxId,
        new RequestValueDescriptor(RequestValueId.CustomerTaxId,
        AimConstants.CustomerTaxId));
      schema.Add(RequestValueId.CustomerDriversLicenseNumber,
        new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseNumber,
        AimConstants.CustomerDriversLicenseNumber));
      schema.Add(RequestValueId.CustomerDriversLicenseState,
        new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseState,
        AimConstants.CustomerDriversLicenseState));
      schema.Add(RequestValueId.CustomerDriversLicenseDateOfBirth,
        new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseDateOfBirth,
        AimConstants.CustomerDriversLicenseDateOfBirth, RequestValueDataType.YearMonthDay));
      schema.Add(RequestValueId.OrderInvoiceNumber,
        new RequestValueDescriptor(RequestValueId.OrderInvoiceNumber,
        AimConstants.OrderInvoiceNumber, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.OrderDescription,
        new RequestValueDescriptor(RequestValueId.OrderDescription,
        AimConstants.OrderDescription, RequestValueDataType.EscapedText));
      // OrderLineItems, Tax, Freight and Duty use MultiString, so their text reaches the body
      // without URI escaping.
      schema.Add(RequestValueId.OrderLineItems,
        new RequestValueDescriptor(RequestValueId.OrderLineItems,
        AimConstants.OrderLineItems, RequestValueDataType.MultiString));
      schema.Add(RequestValueId.PurchaseOrderNumber,
        new RequestValueDescriptor(RequestValueId.PurchaseOrderNumber,
        AimConstants.PurchaseOrderNumber, RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.IsTaxExempt,
        new RequestValueDescriptor(RequestValueId.IsTaxExempt,
        AimConstants.IsTaxExempt, RequestValueDataType.TrueFalse));
      schema.Add(RequestValueId.Tax,
        new RequestValueDescriptor(RequestValueId.Tax,
        AimConstants.Tax, RequestValueDataType.MultiString));
      schema.Add(RequestValueId.Freight,
        new RequestValueDescriptor(RequestValueId.Freight,
        AimConstants.Freight, RequestValueDataType.MultiString));
      schema.Add(RequestValueId.Duty,
        new RequestValueDescriptor(RequestValueId.Duty,
        AimConstants.Duty, RequestValueDataType.MultiString));
      schema.Add(RequestValueId.DeviceType,
        new RequestValueDescriptor(RequestValueId.DeviceType,
        AimConstants.DeviceType, RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.MarketType,
        new RequestValueDescriptor(RequestValueId.MarketType,
        AimConstants.MarketType, RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.Track1,
        new RequestValueDescriptor(RequestValueId.Track1, AimConstants.Track1));
      schema.Add(RequestValueId.Track2,
        new RequestValueDescriptor(RequestValueId.Track2, AimConstants.Track2));
      schema.Add(RequestValueId.UserRef,
        new RequestValueDescriptor(RequestValueId.UserRef, AimConstants.UserRef));

      return schema;
    }

    /// <summary>
    /// Builds a fresh set of tables on each call. Only the ids listed get a table, so any other
    /// EnumValue field would produce empty text and be omitted.
    /// </summary>
    internal static EnumTextMaps CreateEnumTextMaps()
    {
      EnumTextMaps textMaps = new EnumTextMaps();

      // Keys are the int casts of the enum members, matching the (int)value cast in SetProperty.
      EnumTextValues requestRequestType = new EnumTextValues();
      requestRequestType.Add((int)PaymentRequestType.AuthorizeAndCapture, "AUTH_CAPTURE");
      requestRequestType.Add((int)PaymentRequestType.AuthorizeOnly, "AUTH_ONLY");
      requestRequestType.Add((int)PaymentRequestType.CaptureOnly, "CAPTURE_ONLY");
      requestRequestType.Add((int)PaymentRequestType.ReturnCredit, "CREDIT");
      requestRequestType.Add((int)PaymentRequestType.PriorAuthorizedCapture, "PRIOR_AUTH_CAPTURE");
      requestRequestType.Add((int)PaymentRequestType.Void, "VOID");
      textMaps.Add(RequestValueId.RequestType, requestRequestType);

      EnumTextValues paymentMethod = new EnumTextValues();
      paymentMethod.Add((int)PaymentMethod.CreditCard, "CC");
      paymentMethod.Add((int)PaymentMethod.eCheck, "ECHECK");
      textMaps.Add(RequestValueId.PaymentMethod, paymentMethod);

      EnumTextValues bankAccountType = new EnumTextValues();
      bankAccountType.Add((int)BankAccountType.BusinessChecking, "BUSINESSCHECKING");
      bankAccountType.Add((int)BankAccountType.Checking, "CHECKING");
      bankAccountType.Add((int)BankAccountType.Savings, "SAVINGS");
      textMaps.Add(RequestValueId.BankAccountType, bankAccountType);

      EnumTextValues eCheckType = new EnumTextValues();
      eCheckType.Add((int)ECheckType.CCD, "CCD");						// Corporate Credit or Debit
      eCheckType.Add((int)ECheckType.PPD, "PPD");                     // Prearranged Payment or Deposit
      eCheckType.Add((int)ECheckType.TEL, "TEL");						// Telephone-Initiated Transaction
      eCheckType.Add((int)ECheckType.WEB, "WEB");						// Internet Transaction
      eCheckType.Add((int)ECheckType.ARC, "ARC");						// Accounts Receivable Transaction
      eCheckType.Add((int)ECheckType.BOC, "BOC");						// Back Office Conversion
      textMaps.Add(RequestValueId.ECheckType, eCheckType);

      // UseGatewayDefault has no text, so the field is left out and the gateway's setting holds.
      EnumTextValues customerNotify = new EnumTextValues();
      customerNotify.Add((int)CustomerNotifyOption.SendEmail, "TRUE");
      customerNotify.Add((int)CustomerNotifyOption.DoNotSendEmail, "FALSE");
      textMaps.Add(RequestValueId.CustomerNotify, customerNotify);

      EnumTextValues customerType = new EnumTextValues();
      customerType.Add((int)CustomerType.Business, "B");
      customerType.Add((int)CustomerType.Individual, "I");
      textMaps.Add(RequestValueId.CustomerType, customerType);


      EnumTextValues deviceType = new EnumTextValues();
      // Device types are sent as numeric strings, from "1" for Unknown through "10" for
      // VirtualTerminal.
      deviceType.Add((int)DeviceType.Unknown, "1");
      deviceType.Add((int)DeviceType.UnattendedTerminal, "2");
      deviceType.Add((int)DeviceType.SelfServiceTerminal, "3");
      deviceType.Add((int)DeviceType.ElectronicCashRegister, "4");
      deviceType.Add((int)DeviceType.PersonalComputerBasedTerminal, "5");
      deviceType.Add((int)DeviceType.AirPay, "6");
      deviceType.Add((int)DeviceType.WirelessPOS, "7");
      deviceType.Add((int)DeviceType.Website, "8");
      deviceType.Add((int)DeviceType.DialTerminal, "9");
      deviceType.Add((int)DeviceType.VirtualTerminal, "10");
      textMaps.Add(RequestValueId.DeviceType, deviceType);

      EnumTextValues marketType = new EnumTextValues();
      // Only Retail has a code. Any other MarketType maps to empty text, so the field is left
      // out.
      marketType.Add((int)MarketType.Retail, "2");
      textMaps.Add(RequestValueId.MarketType, marketType);

      return textMaps;
    }
    #endregion
  }
}
