/*
 * Holds gateway request field names as string constants, so code can refer to a field by a
 * readable C# name while the value is the x_-prefixed key string. The groups cover connection and
 * format settings, amounts and transaction references, card and bank payment details, billing and
 * shipping parties, customer contact and identity data, order and tax details, and device and
 * track data. Because these are internal const fields, each string is copied into every place that
 * uses it when the assembly is built, so changing a value means rebuilding those callers.
 */
using System;

namespace BraneLia.BillIt.AuthorizeNet
{
	/// <summary>
	/// Holds only constants and no state, so no instance is needed to read any of them.
	/// </summary>
	class AimConstants
	{
		// General values
		internal const string Version = "x_version";
		internal const string CPVersion = "x_cpversion";
		internal const string DelimitData = "x_delim_data";
		internal const string CPResponseFormat = "x_response_format";
		internal const string RelayResponse = "x_relay_response";
		internal const string TestRequest = "x_test_request";
		/// <summary>
		/// The C# name and the key differ here: MerchantId holds x_login, so search by the key
		/// string when matching wire data to this name.
		/// </summary>
		internal const string MerchantId = "x_login";
		internal const string TransactionKey = "x_tran_key";
		internal const string DelimiterChar = "x_delim_char";
		internal const string EncapsulateChar = "x_encap_char";
		/// <summary>
		/// The constraint table gives RequestValueId.DuplicateCheckTimeout, which shares this name,
		/// the bounds 0 and 28800.
		/// </summary>
		internal const string DuplicateCheckTimeout = "x_duplicate_window";
		internal const string MerchantEmail = "x_merchant_email";

		// Request information
		internal const string Amount = "x_amount";
		internal const string CurrencyCode = "x_currency_code";
		internal const string RequestType = "x_type";
		internal const string PaymentMethod = "x_method";
		internal const string TransactionId = "x_trans_id";
		/// <summary>
		/// The constraint table caps AuthorizationCode at 6 characters and TransactionId at 10.
		/// </summary>
		internal const string AuthorizationCode = "x_auth_code";

		// Subscription values
		internal const string IsRecurringBilling = "x_recurring_billing";

		// Credit card values
		internal const string CreditCardNumber = "x_card_num";
		internal const string CreditCardExpiration = "x_exp_date";
		internal const string CreditCardCode = "x_card_code";
		internal const string CreditCardAuthenticationIndicator = "x_authentication_indicator";
		internal const string CreditCardAuthenticationValue = "x_cardholder_authentication_value";


		// Bank account values
		internal const string BankRoutingNumber = "x_bank_aba_code";
		internal const string BankAccountNumber = "x_bank_acct_num";
		internal const string BankAccountType = "x_bank_acct_type";
		internal const string BankName = "x_bank_name";
		internal const string BankNameOnAccount = "x_bank_acct_name";
		internal const string ECheckType = "x_echeck_type";

		// Customer values
		internal const string CustomerId = "x_cust_id";
		/// <summary>
		/// CustomerType holds x_customer_organization_type, another case where the key is longer
		/// and more specific than the C# name.
		/// </summary>
		internal const string CustomerType = "x_customer_organization_type";

		// Bill to values
		internal const string BillToFirstName = "x_first_name";
		internal const string BillToLastName = "x_last_name";
		internal const string BillToCompany = "x_company";
		internal const string BillToAddress = "x_address";
		internal const string BillToCity = "x_city";
		internal const string BillToState = "x_state";
		internal const string BillToZip = "x_zip";
		internal const string BillToCountry = "x_country";

		// Ship to values
		internal const string ShipToFirstName = "x_ship_to_first_name";
		internal const string ShipToLastName = "x_ship_to_last_name";
		internal const string ShipToCompany = "x_ship_to_company";
		internal const string ShipToAddress = "x_ship_to_address";
		internal const string ShipToCity = "x_ship_to_city";
		internal const string ShipToState = "x_ship_to_state";
		internal const string ShipToZip = "x_ship_to_zip";
		internal const string ShipToCountry = "x_ship_to_country";

		// Customer contact values
		internal const string CustomerEmail = "x_email";
		/// <summary>
		/// CustomerNotify holds the key x_email_customer, not a key spelled like its C# name.
		/// </summary>
		internal const string CustomerNotify = "x_email_customer";
		internal const string CustomerPhoneNumber = "x_phone";
		internal const string CustomerFaxNumber = "x_fax";
		internal const string CustomerIP = "x_customer_ip";

		// Customer tax and drivers license values
		internal const string CustomerTaxId = "x_customer_tax_id";
		internal const string CustomerDriversLicenseNumber = "x_drivers_license_num";
		internal const string CustomerDriversLicenseState = "x_drivers_license_state";
		internal const string CustomerDriversLicenseDateOfBirth = "x_drivers_license_dob";

		// Order values
		internal const string OrderInvoiceNumber = "x_invoice_num";
		internal const string OrderDescription = "x_description";
		/// <summary>
		/// OrderLineItems is plural, but its key x_line_item is singular.
		/// </summary>
		internal const string OrderLineItems = "x_line_item";
		internal const string PurchaseOrderNumber = "x_po_num";
		internal const string IsTaxExempt = "x_tax_exempt";

		// Tax / freight / duty values
		internal const string Tax = "x_tax";
		internal const string Freight = "x_freight";
		internal const string Duty = "x_duty";

		// Server information values
		internal const string DeviceType = "x_device_type";
		internal const string MarketType = "x_market_type";

		// Card present values
		internal const string Track1 = "x_track1";
		internal const string Track2 = "x_track2";
		internal const string UserRef = "x_user_ref";

	}
}
