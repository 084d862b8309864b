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

  internal class AimPaymentRequest : IBillingRequest
  {
    private static RequestValueDescriptors schema;
    private static EnumTextMaps textMaps;

    StringBuilder requestText;
    bool isCpPayment;
    Uri gatewayUri;
    string loginId;
    string amount;
    #region Constructor and Properties

    internal AimPaymentRequest()
    {
      isCpPayment = false;
    }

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

    public Uri DefaultLiveGateway
    {
      get
      {
        return new Uri("https://secure.authorize.net/gateway/transact.dll");
      }
    }

    public Uri DefaultTestGateway
    {
      get
      {
        return new Uri("https://test.authorize.net/gateway/transact.dll");
      }
    }

    public string RequestText
    {
      get
      {
        return requestText.ToString();
      }
    }

    public Dictionary<RequestValueId, RequestValueConstraint> Constraints
    {
      get
      {
        return AimRequestValueConstraints.Constraints;
      }
    }
    #endregion

    public void Initialize()
    {
      // The schema and text maps are static and built lazily once, then shared by every instance.
      // Building them is not locked.
      if (schema == null)
      {
        schema = CreatePaymentSchema();
      }

      if (textMaps == null)
      {
        textMaps = CreateEnumTextMaps();
      }

      // Each Initialize starts a fresh body, so Clear drops every field set before it. loginId and
      // amount keep their old values until they are set again.
      requestText = new StringBuilder();
      
      // isCpPayment has to be set through SetMetaValue before Initialize is called. Setting it
      // afterwards changes neither the endpoint nor the version fields already written, unless
      // Clear is called again.
      if (isCpPayment)
      {
        // The endpoint is replaced here on every Initialize, which overrides any GatewayUri
        // assigned earlier. Set GatewayUri after Initialize or Clear if the test gateway is
        // wanted.
        gatewayUri = new Uri("https://cardpresent.authorize.net/gateway/transact.dll");
        SetProperty(RequestValueId.CPVersion, "1.0");
        SetProperty(RequestValueId.CPResponseFormat, 1);
      }
      else
      {
        gatewayUri = new Uri("https://secure.authorize.net/gateway/transact.dll");
        SetProperty(RequestValueId.Version, "3.1");
        SetProperty(RequestValueId.DelimitData, true);
        SetProperty(RequestValueId.RelayResponse, false);
      }
      // Both payment kinds ask for comma-delimited, "|"-encapsulated replies. EscapedText fields
      // escape "|" with a backslash for this reason, and AimResponse is handed this request to
      // parse the reply.
      SetProperty(RequestValueId.DelimiterChar, ",");
      SetProperty(RequestValueId.EncapsulateChar, "|");
    }

    public void SetProperty(RequestValueId id, object value)
    {
      RequestValueDescriptor descriptor;
      string text = null;
      bool escapeText = true;


      // SetProperty needs Initialize to have run first, because schema and requestText are both
      // null before it.
      if (!schema.ContainsKey(id))
      {
        throw new BillItInternalException("Unknown value key.");
      }
      descriptor = schema[id];

      switch (descriptor.DataType)
      {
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
          // Backslashes are doubled before "|" is escaped. If the order were reversed, the
          // backslash added in front of each "|" would be doubled too, and "a|b" would become
          // "a\\\|b" instead of "a\|b".
          text = ((string)value).Replace("\\", "\\\\");
          text = text.Replace("|", "\\|");
          break;
        case RequestValueDataType.EnumValue:
          // Integers and any enum type are accepted here, and the enum is unboxed straight to int.
          // Only enums whose underlying type is int get through that cast; other underlying types
          // throw at the cast, not at this check.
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
          int ivalue = (int)value;
          text = ivalue.ToString();
          break;
        case RequestValueDataType.MoneyValue:
          if (!(value is decimal))
          {
            throw new BillItInternalException(String.Format("{0} must be a Decimal value.", descriptor.ElementName));
          }
          // The invariant culture keeps "." as the decimal separator whatever the thread culture
          // is. The value is written at its own scale, so 12.5m goes out as "12.5".
          text = ((decimal)value).ToString(CultureInfo.InvariantCulture);
          break;
        case RequestValueDataType.YearMonthDay:
          if (!(value is DateTime))
          {
            throw new BillItInternalException(String.Format("{0} must be a DateTime value.", descriptor.ElementName));
          }
          DateTime yearMonthDayValue = (DateTime)value;
          // Year, month and day are each zero-padded, so 5 March 1980 becomes "1980-03-05".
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
        case RequestValueDataType.MonthYear:
          if (!(value is DateTime))
          {
            throw new BillItInternalException(String.Format("{0} must be a DateTime value.", descriptor.ElementName));
          }
          DateTime monthYearValue = (DateTime)value;
          // Card expiry is sent month first, so June 2027 becomes "06-2027". YearMonth would give
          // "2027-06".
          text = String.Format("{0}-{1}",
            monthYearValue.Month.ToString("D2"),
            monthYearValue.Year.ToString("D4"));
          break;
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

      // Empty results are never written, so an enum value with no text mapping
      // (GetTextForEnumValue returns "") or an empty string leaves the field out of the request
      // altogether rather than sending "name=".
      if (!String.IsNullOrEmpty(text))
      {
        // The first field gets no "&", so requestText must be empty when Initialize starts;
        // otherwise the first pair would run into whatever came before it.
        string leadChars = (requestText.Length == 0) ? "" : "&";
        // MultiString values go out exactly as given, so the caller must already have encoded
        // them. Everything else is percent-encoded here, which makes "&" and "=" inside a value
        // safe.
        string escapedText = escapeText ? Uri.EscapeDataString(text) : text;
        requestText.Append(String.Format("{0}{1}={2}", leadChars, descriptor.ElementName, escapedText));

        // Save values needed for settlement posting
        switch (descriptor.Id)
        {
          case RequestValueId.MerchantId:
            loginId = text;
            break;
          case RequestValueId.Amount:
            amount = text;
            break;
        }
      }
    }

    public void SetMetaValue(MetaValueId valueId, object value)
    {
      switch (valueId)
      {
        case MetaValueId.IsCardPresentPayment:
          // Only the card-present flag is handled, and any other meta value is ignored. This cast
          // throws if value is not a bool.
          isCpPayment = (bool)value;
          break;
      }
    }

    /// <summary>
    /// Clear rebuilds the request from scratch using the current isCpPayment.
    /// </summary>
    public void Clear()
    {
      Initialize();
    }

    public IBillingResponse Submit()
    {
      // Only GatewayUri is checked. A request that never went through Initialize fails on
      // requestText instead.
      if (null == GatewayUri)
      {
        throw new InvalidOperationException("The Gateway URL has not been set.  Cannot submit the transaction.");
      }

      string requestText = this.requestText.ToString();

      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(gatewayUri.ToString());
      request.Method = "POST";
      // ContentLength counts characters, not bytes. This only holds because every field except
      // MultiString is percent-encoded to ASCII; non-ASCII MultiString text would make the byte
      // count differ.
      request.ContentLength = requestText.Length;
      request.ContentType = "application/x-www-form-urlencoded";

      StreamWriter writer = null;
      try
      {
        // The writer must be closed before GetResponse so the body is flushed and the stream ends.
        // Closing the writer also closes the request stream.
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
        // For HTTP error statuses GetResponse throws WebException, which is not caught here and
        // reaches the caller.
        response = (HttpWebResponse)request.GetResponse();
        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
        {
          responseText = reader.ReadToEnd();
          reader.Close();
        }
      }
      finally
      {
        if (response != null)
        {
          response.Close();
        }
      }


      // The response keeps a reference to this request, which gives it LoginId and Amount for
      // settlement.
      return new AimResponse(this, responseText);
    }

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
    /// An empty string is returned when the id has no map or the value has no entry. SetProperty
    /// then leaves the field out.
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
    /// Descriptors given without a data type are treated by RequestValueDescriptor as whatever it
    /// uses by default. Ids missing from this table make SetProperty throw "Unknown value key."
    /// </summary>
    internal static RequestValueDescriptors CreatePaymentSchema()
    {
      RequestValueDescriptors schema = new RequestValueDescriptors();
      schema.Add(RequestValueId.Version,
        new RequestValueDescriptor(RequestValueId.Version, "x_version"));
      schema.Add(RequestValueId.CPVersion,
        new RequestValueDescriptor(RequestValueId.CPVersion, "x_cpversion"));
      schema.Add(RequestValueId.DelimitData,
        new RequestValueDescriptor(RequestValueId.DelimitData, "x_delim_data",
        RequestValueDataType.TrueFalse));
      schema.Add(RequestValueId.CPResponseFormat,
        new RequestValueDescriptor(RequestValueId.CPResponseFormat, "x_response_format",
        RequestValueDataType.IntValue));
      schema.Add(RequestValueId.RelayResponse,
        new RequestValueDescriptor(RequestValueId.RelayResponse,
        "x_relay_response", RequestValueDataType.TrueFalse));
      schema.Add(RequestValueId.TestMode,
        new RequestValueDescriptor(RequestValueId.TestMode, "x_test_request",
        RequestValueDataType.TrueFalse));
      schema.Add(RequestValueId.MerchantId,
        new RequestValueDescriptor(RequestValueId.MerchantId, "x_login"));
      schema.Add(RequestValueId.TransactionKey,
        new RequestValueDescriptor(RequestValueId.TransactionKey, "x_tran_key"));
      schema.Add(RequestValueId.DelimiterChar,
        new RequestValueDescriptor(RequestValueId.DelimiterChar, "x_delim_char"));
      schema.Add(RequestValueId.EncapsulateChar,
        new RequestValueDescriptor(RequestValueId.EncapsulateChar, "x_encap_char"));
      schema.Add(RequestValueId.DuplicateCheckTimeout,
        new RequestValueDescriptor(RequestValueId.DuplicateCheckTimeout,
        "x_duplicate_window",
        RequestValueDataType.IntValue));
      schema.Add(RequestValueId.Amount, new RequestValueDescriptor(RequestValueId.Amount,
        "x_amount", RequestValueDataType.MoneyValue));
      schema.Add(RequestValueId.CurrencyCode,
        new RequestValueDescriptor(RequestValueId.CurrencyCode, "x_currency_code"));
      schema.Add(RequestValueId.RequestType,
        new RequestValueDescriptor(RequestValueId.RequestType, "x_type",
        RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.PaymentMethod,
        new RequestValueDescriptor(RequestValueId.PaymentMethod, "x_method",
        RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.TransactionId,
        new RequestValueDescriptor(RequestValueId.TransactionId, "x_trans_id"));
      schema.Add(RequestValueId.AuthorizationCode,
        new RequestValueDescriptor(RequestValueId.AuthorizationCode, "x_auth_code"));
      schema.Add(RequestValueId.IsRecurringBilling,
        new RequestValueDescriptor(RequestValueId.IsRecurringBilling,
        "x_recurring_billing", RequestValueDataType.YesNo));
      schema.Add(RequestValueId.CreditCardNumber,
        new RequestValueDescriptor(RequestValueId.CreditCardNumber,
        "x_card_num"));
      schema.Add(RequestValueId.CreditCardExpiration,
        new RequestValueDescriptor(RequestValueId.CreditCardExpiration,
        "x_exp_date", RequestValueDataType.MonthYear));
      schema.Add(RequestValueId.CreditCardCode,
        new RequestValueDescriptor(RequestValueId.CreditCardCode, "x_card_code"));
      schema.Add(RequestValueId.CreditCardAuthenticationIndicator,
        new RequestValueDescriptor(RequestValueId.CreditCardAuthenticationIndicator,
        "x_authentication_indicator"));
      schema.Add(RequestValueId.CreditCardAuthenticationValue,
        new RequestValueDescriptor(RequestValueId.CreditCardAuthenticationValue,
        "x_cardholder_authentication_value"));
      schema.Add(RequestValueId.BankRoutingNumber,
        new RequestValueDescriptor(RequestValueId.BankRoutingNumber,
        "x_bank_aba_code"));
      schema.Add(RequestValueId.BankAccountNumber,
        new RequestValueDescriptor(RequestValueId.BankAccountNumber,
        "x_bank_acct_num"));
      schema.Add(RequestValueId.BankAccountType,
        new RequestValueDescriptor(RequestValueId.BankAccountType,
        "x_bank_acct_type", RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.BankName,
        new RequestValueDescriptor(RequestValueId.BankName,
        "x_bank_name"));
      schema.Add(RequestValueId.BankNameOnAccount,
        new RequestValueDescriptor(RequestValueId.BankNameOnAccount,
        "x_bank_acct_name"));
      schema.Add(RequestValueId.ECheckType,
        new RequestValueDescriptor(RequestValueId.ECheckType,
        "x_echeck_type", RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.MerchantEmail,
        new RequestValueDescriptor(RequestValueId.MerchantEmail,
        "x_merchant_email", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerId,
        new RequestValueDescriptor(RequestValueId.CustomerId,
        "x_cust_id", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerType,
        new RequestValueDescriptor(RequestValueId.CustomerType,
        "x_customer_organization_type", RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.BillToFirstName,
        new RequestValueDescriptor(RequestValueId.BillToFirstName,
        "x_first_name", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToLastName,
        new RequestValueDescriptor(RequestValueId.BillToLastName,
        "x_last_name", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToCompany,
        new RequestValueDescriptor(RequestValueId.BillToCompany,
        "x_company", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToAddress,
        new RequestValueDescriptor(RequestValueId.BillToAddress,
        "x_address", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToCity,
        new RequestValueDescriptor(RequestValueId.BillToCity,
        "x_city", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToState,
        new RequestValueDescriptor(RequestValueId.BillToState,
        "x_state", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToZip,
        new RequestValueDescriptor(RequestValueId.BillToZip,
        "x_zip", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.BillToCountry,
        new RequestValueDescriptor(RequestValueId.BillToCountry,
        "x_country", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToFirstName,
        new RequestValueDescriptor(RequestValueId.ShipToFirstName,
        "x_ship_to_first_name", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToLastName,
        new RequestValueDescriptor(RequestValueId.ShipToLastName,
        "x_ship_to_last_name", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToCompany,
        new RequestValueDescriptor(RequestValueId.ShipToCompany,
        "x_ship_to_company", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToAddress,
        new RequestValueDescriptor(RequestValueId.ShipToAddress,
        "x_ship_to_address", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToCity,
        new RequestValueDescriptor(RequestValueId.ShipToCity,
        "x_ship_to_city", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToState,
        new RequestValueDescriptor(RequestValueId.ShipToState,
        "x_ship_to_state", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToZip,
        new RequestValueDescriptor(RequestValueId.ShipToZip,
        "x_ship_to_zip", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.ShipToCountry,
        new RequestValueDescriptor(RequestValueId.ShipToCountry,
        "x_ship_to_country", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerEmail,
        new RequestValueDescriptor(RequestValueId.CustomerEmail,
        "x_email", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerNotify,
        new RequestValueDescriptor(RequestValueId.CustomerNotify,
        "x_email_customer", RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.CustomerPhoneNumber,
        new RequestValueDescriptor(RequestValueId.CustomerPhoneNumber,
        "x_phone", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerFaxNumber,
        new RequestValueDescriptor(RequestValueId.CustomerFaxNumber,
        "x_fax", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.CustomerIP,
        new RequestValueDescriptor(RequestValueId.CustomerIP,
        "x_customer_ip"));
      schema.Add(RequestValueId.CustomerTaxId,
        new RequestValueDescriptor(RequestValueId.CustomerTaxId,
        "x_customer_tax_id"));
      schema.Add(RequestValueId.CustomerDriversLicenseNumber,
        new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseNumber,
        "x_drivers_license_num"));
      schema.Add(RequestValueId.CustomerDriversLicenseState,
        new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseState,
        "x_drivers_license_state"));
      schema.Add(RequestValueId.CustomerDriversLicenseDateOfBirth,
        new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseDateOfBirth,
        "x_drivers_license_dob", RequestValueDataType.YearMonthDay));
      schema.Add(RequestValueId.OrderInvoiceNumber,
        new RequestValueDescriptor(RequestValueId.OrderInvoiceNumber,
        "x_invoice_num", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.OrderDescription,
        new RequestValueDescriptor(RequestValueId.OrderDescription,
        "x_description", RequestValueDataType.EscapedText));
      // Line items are MultiString, so the caller builds the complete, already-encoded value.
      schema.Add(RequestValueId.OrderLineItems,
        new RequestValueDescriptor(RequestValueId.OrderLineItems,
        "x_line_item", RequestValueDataType.MultiString));
      schema.Add(RequestValueId.PurchaseOrderNumber,
        new RequestValueDescriptor(RequestValueId.PurchaseOrderNumber,
        "x_po_num", RequestValueDataType.EscapedText));
      schema.Add(RequestValueId.IsTaxExempt,
        new RequestValueDescriptor(RequestValueId.IsTaxExempt,
        "x_tax_exempt", RequestValueDataType.TrueFalse));
      // Tax, freight and duty use MultiString, so they go out unencoded and the caller supplies
      // the already-formatted text.
      schema.Add(RequestValueId.Tax,
        new RequestValueDescriptor(RequestValueId.Tax,
        "x_tax", RequestValueDataType.MultiString));
      schema.Add(RequestValueId.Freight,
        new RequestValueDescriptor(RequestValueId.Freight,
        "x_freight", RequestValueDataType.MultiString));
      schema.Add(RequestValueId.Duty,
        new RequestValueDescriptor(RequestValueId.Duty,
        "x_duty", RequestValueDataType.MultiString));
      schema.Add(RequestValueId.DeviceType,
        new RequestValueDescriptor(RequestValueId.DeviceType,
        "x_device_type", RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.MarketType,
        new RequestValueDescriptor(RequestValueId.MarketType,
        "x_market_type", RequestValueDataType.EnumValue));
      schema.Add(RequestValueId.Track1,
        new RequestValueDescriptor(RequestValueId.Track1, "x_track1"));
      schema.Add(RequestValueId.Track2,
        new RequestValueDescriptor(RequestValueId.Track2, "x_track2"));
      schema.Add(RequestValueId.UserRef,
        new RequestValueDescriptor(RequestValueId.UserRef, "x_user_ref"));

      return schema;
    }

    internal static EnumTextMaps CreateEnumTextMaps()
    {
      EnumTextMaps textMaps = new EnumTextMaps();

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


      // Device types are sent as numeric codes, not as names. The text here is what goes on the
      // wire.
      EnumTextValues deviceType = new EnumTextValues();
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
