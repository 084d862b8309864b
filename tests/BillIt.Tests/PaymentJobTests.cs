/*
 * Drives Payment and the BillIt payment shortcuts against the loopback gateway server, checking
 * both the form text a Payment builds and the result the server computes from it. The server keeps
 * every transaction for the life of the collection, but each test uses only ids issued within the
 * same test. Card and Expiry are shared with ComSurfaceTests.
 */
using System;
using System.Globalization;
using System.Linq;

using BraneLia.BillIt;
using Xunit;

namespace BillIt.Tests
{
    [Collection("Gateway")]
    public class PaymentJobTests
    {
        /// <summary>
        /// The card number does not end in 0002, the suffix the server declines, so payments made
        /// with it are approved.
        /// </summary>
        internal static readonly DateTime Expiry = new DateTime(2030, 12, 1);
        internal const string Card = "4007000000027";

        private readonly GatewayFixture gateway;

        public PaymentJobTests(GatewayFixture gateway)
        {
            this.gateway = gateway;
        }

        [Fact]
        public void ChargeCard_ApprovesDeclinesAndReportsMissingCard()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();

            Response approved = billIt.SubmitCreditCardPayment(10.00m, Card, Expiry, "123");
            Assert.Equal(ResultValue.Success, approved.Result);
            Assert.NotEqual("", approved.TransactionId);

            // This number ends in 0002, so the server answers with response code 2, which reads as
            // Declined.
            Assert.Equal(ResultValue.Declined, billIt.SubmitCreditCardPayment(10.00m, "4222222220002", Expiry, "123").Result);

            // With no card number and no track data, the server stops at reason 6, and ReasonText
            // carries its text unchanged.
            Response missing = billIt.SubmitCreditCardPayment(10.00m, "", Expiry, "123");
            Assert.Equal(ResultValue.Error, missing.Result);
            Assert.Equal("The credit card number is invalid.", missing.ReasonText);
        }

        [Fact]
        public void AuthorizeThenCapture_CapturesOnlyAnIssuedId()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();

            Response authorized = billIt.AuthorizeCreditCardPayment(20.00m, Card, Expiry, "123");
            Assert.Equal(ResultValue.Success, authorized.Result);
            Assert.Equal(ResultValue.Success, billIt.CaptureAuthorizedPayment(authorized.TransactionId).Result);

            // The server never issued "12345", since its ids count up from 40000001, so the lookup
            // fails with reason 16.
            Assert.Equal(ResultValue.Error, billIt.CaptureAuthorizedPayment("12345").Result);
        }

        [Fact]
        public void Void_StopsALaterCapture()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();
            Response authorized = billIt.AuthorizeCreditCardPayment(20.00m, Card, Expiry, "123");

            // The void marks the authorization, and the capture that follows is refused with
            // reason 16, "has been voided".
            Assert.Equal(ResultValue.Success, billIt.VoidPayment(authorized.TransactionId).Result);
            Assert.Equal(ResultValue.Error, billIt.CaptureAuthorizedPayment(authorized.TransactionId).Result);
        }

        [Fact]
        public void ECheck_GoesOutAsAnECheckWithTheBankFields()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();

            // The ABA code has nine characters, the only length the server accepts for ECHECK.
            // Spaces in the bank and account names go out as %20.
            Response charged = billIt.SubmitECheckPayment(25.00m, "123456789", "987654321", BankAccountType.Checking, "First Bank", "Ada Lovelace", ECheckType.WEB);
            Assert.Equal(ResultValue.Success, charged.Result);
            // A Response's Parent is the Payment that was submitted, so its RequestText shows the
            // exact form that was sent.
            string text = ((Payment)charged.Parent).RequestText;
            foreach (string field in new[] { "x_method=ECHECK", "x_type=AUTH_CAPTURE", "x_bank_aba_code=123456789", "x_bank_acct_num=987654321",
                "x_bank_acct_type=CHECKING", "x_bank_name=First%20Bank", "x_bank_acct_name=Ada%20Lovelace", "x_echeck_type=WEB" })
            {
                Assert.Contains(field, text);
            }

            Response authorized = billIt.AuthorizeECheckPayment(25.00m, "123456789", "987654321", BankAccountType.Savings, "First Bank", "Ada Lovelace", ECheckType.PPD);
            Assert.Equal(ResultValue.Success, authorized.Result);
            Assert.Contains("x_type=AUTH_ONLY", ((Payment)authorized.Parent).RequestText);
        }

        [Fact]
        public void ItemisedPayment_CarriesEveryFieldAndReadsTheReply()
        {
            Payment payment = gateway.NewBillIt().CreatePayment();
            payment.CreditCardNumber = Card;
            payment.CreditCardExpiration = Expiry;
            payment.CustomerBillTo.FirstName = "Ada";
            payment.CustomerBillTo.City = "London";
            // Copying the billing address is what produces the x_ship_to_first_name and
            // x_ship_to_city fields checked below.
            payment.CopyBillToToShipTo();
            payment.OrderDescription = @"a|b\c & d";
            payment.OrderLineItems.Add("SKU1", "Widget", "A widget", 2, 5.00m, true);
            payment.Tax.Add(1.00m, "VAT", "");
            payment.Freight.Add(2.00m, "", "");
            payment.Duty.Add(0.50m, "Duty", "import");
            // With all four flags on: 2 × 5.00 items + 1.00 tax + 2.00 freight + 0.50 duty =
            // 13.50.
            payment.Amount = payment.CalculateTotalAmount(true, true, true, true);

            // Amounts go out with '.' where the culture writes a comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            string text = payment.RequestText;
            // The culture is put back straight after RequestText is read, so later code on this
            // thread formats as before.
            CultureInfo.CurrentCulture = culture;
            // A part with both name and description empty goes out as the bare amount (freight
            // "2.00"). A name alone still gives three parts (tax "VAT<|><|>1.00"). A line item
            // writes its quantity with two decimals and its flag as True.
            foreach (string field in new[] { "x_ship_to_first_name=Ada", "x_ship_to_city=London", "x_amount=13.50",
                "x_line_item=SKU1<|>Widget<|>A%20widget<|>2.00<|>5.00<|>True", "x_tax=VAT<|><|>1.00", "x_freight=2.00",
                "x_duty=Duty<|>import<|>0.50", "x_description=a%5C%7Cb%5C%5Cc%20%26%20d" })
            {
                Assert.Contains(field, text);
            }

            // RequestText was read first: the gateway refuses a request whose fields come twice.
            Response response = payment.Submit();
            Assert.Equal(ResultValue.Success, response.Result);
            Assert.Equal(@"a|b\c & d", Value(response, "Description"));
            Assert.Equal("13.50", Value(response, "Amount"));
            // The server keeps only what follows the last <|> of x_tax, so the reply gives 1.00
            // rather than the whole tax field.
            Assert.Equal("1.00", Value(response, "TaxAmount"));
            // An approval gives one message, whose label is the reason code 1.
            ResponseMessage message = Assert.Single(response.Messages.Cast<ResponseMessage>());
            Assert.Equal("1", message.Label);
            Assert.Equal("This transaction has been approved.", message.Value);
            // The server hashes the key, the login, the transaction id and the amount with MD5. A
            // different key gives a different hash, hence NoMatch.
            Assert.Equal(HashResult.Success, response.ValidateHash(GatewayFixture.HashKey));
            Assert.Equal(HashResult.NoMatch, response.ValidateHash("another-key"));
        }

        [Fact]
        public void SubmittedPayment_IsLockedUntilResetOrClear()
        {
            Payment payment = gateway.NewBillIt().CreatePayment();
            payment.Amount = 5.00m;
            payment.CreditCardNumber = Card;
            payment.CreditCardExpiration = Expiry;
            payment.CustomerBillTo.FirstName = "Ada";
            Assert.Equal(ResultValue.Success, payment.Submit().Result);

            // After a submit, the payment and its CustomerBillTo are locked: a second Submit and
            // any change throw.
            Assert.Throws<InvalidOperationException>(() => payment.Submit());
            Assert.Throws<InvalidOperationException>(() => payment.Amount = 6.00m);
            Assert.Throws<InvalidOperationException>(() => payment.CustomerBillTo.FirstName = "Bea");
            Assert.Throws<InvalidOperationException>(() => payment.CopyBillToToShipTo());

            // Reset unlocks the payment but keeps its fields, which is why changing only Amount is
            // enough for the second approval.
            payment.Reset();
            payment.Amount = 6.00m;
            Assert.Equal(ResultValue.Success, payment.Submit().Result);

            // In test mode Clear takes the defaults again, the stand-in's address with them.
            payment.Clear();
            // Clear empties the fields: Amount returns to 0.0 and GatewayUrl to the fixture's
            // address.
            Assert.Equal(0.0m, payment.Amount);
            Assert.Equal(gateway.Url, payment.GatewayUrl);
            // This assignment does not throw, so Clear also unlocks the payment.
            payment.Amount = 7.00m;
        }

        [Fact]
        public void ReturnCreditAndCaptureOnly_AreApproved()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();
            Response charged = billIt.SubmitCreditCardPayment(30.00m, Card, Expiry, "123");

            Payment credit = billIt.CreatePayment();
            credit.RequestType = PaymentRequestType.ReturnCredit;
            // The credit points at a captured charge of 30.00. The server gives credit only
            // against a captured transaction that is not itself a credit.
            credit.TransactionId = charged.TransactionId;
            credit.Amount = 10.00m;
            // The server's credit path never reads the card number, so four digits are enough
            // here.
            credit.CreditCardNumber = "0027";
            Assert.Equal(ResultValue.Success, credit.Submit().Result);
            // RequestText can still be read after Submit and shows the type that was sent.
            Assert.Contains("x_type=CREDIT", credit.RequestText);

            Payment captureOnly = billIt.CreatePayment();
            captureOnly.RequestType = PaymentRequestType.CaptureOnly;
            captureOnly.AuthorizationCode = "ABC123";
            captureOnly.Amount = 10.00m;
            captureOnly.CreditCardNumber = Card;
            captureOnly.CreditCardExpiration = Expiry;
            Response captured = captureOnly.Submit();
            Assert.Equal(ResultValue.Success, captured.Result);
            Assert.Equal("ABC123", captured.ApprovalCode);
        }

        [Fact]
        public void CardPresentPayment_SendsTracksWithoutSentinelsAndStaysCardPresent()
        {
            // A card-present payment starts as Retail with an Unknown device.
            Payment payment = gateway.NewBillIt().CreateCPPayment();
            Assert.Equal(MarketType.Retail, payment.MarketType);
            Assert.Equal(DeviceType.Unknown, payment.DeviceType);

            payment.Amount = 5.00m;
            // The start and end sentinels (% and ? on track 1, ; and ? on track 2) are stripped
            // before sending, as the expected fields below show.
            payment.Track1 = "%B4007000000027^LOVELACE/ADA^30121010000000000000?";
            payment.Track2 = ";4007000000027=30121010000000000000?";
            payment.DeviceType = DeviceType.WirelessPOS;
            payment.MarketType = MarketType.Retail;

            string text = payment.RequestText;
            foreach (string field in new[] { "x_cpversion=1.0", "x_response_format=1", "x_device_type=7", "x_market_type=2",
                "x_track1=B4007000000027%5ELOVELACE%2FADA%5E30121010000000000000&", "x_track2=4007000000027%3D30121010000000000000&" })
            {
                // Each expected track field ends in &, so the check also proves that no trailing ?
                // follows the value. The & added to text covers a field that comes last.
                Assert.Contains(field, text + "&");
            }
            // A card-present form carries x_cpversion in place of x_version.
            Assert.DoesNotContain("x_version", text);
            Assert.Equal(ResultValue.Success, payment.Submit().Result);

            // Reset keeps the payment card-present, so the form still uses x_cpversion.
            payment.Reset();
            Assert.Contains("x_cpversion=1.0", payment.RequestText);
            Assert.DoesNotContain("x_version", payment.RequestText);
            // Values without sentinels are kept as given, and an empty track stays empty.
            payment.Track1 = "";
            payment.Track2 = "4";
            Assert.Equal("", payment.Track1);
            Assert.Equal("4", payment.Track2);
        }

        [Fact]
        public void PaymentDefaults_StartNewPaymentsAndRefuseASubmittedTemplate()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();
            Payment template = billIt.CreatePayment();
            template.CustomerId = "C-7";
            template.DuplicateCheckTimeout = 60;
            // The template becomes the defaults, and every later CreatePayment starts from its
            // values.
            billIt.PaymentDefaults = template;

            Payment payment = billIt.CreatePayment();
            Assert.Equal("C-7", payment.CustomerId);
            Assert.Equal(60, payment.DuplicateCheckTimeout);
            // The template never set GatewayUrl, so new payments keep the fixture's address that
            // came with the earlier defaults.
            Assert.Equal(gateway.Url, payment.GatewayUrl);
            Assert.Equal("C-7", billIt.PaymentDefaults.CustomerId);
            // The payment held as the defaults cannot itself be submitted.
            Assert.Throws<InvalidOperationException>(() => billIt.PaymentDefaults.Submit());

            Response charged = billIt.SubmitCreditCardPayment(1.00m, Card, Expiry, "123");
            // The shortcut methods also start from the defaults, so the customer id reaches the
            // form.
            Assert.Contains("x_cust_id=C-7", ((Payment)charged.Parent).RequestText);
            // A payment that has already been submitted is refused as the defaults.
            Assert.Throws<InvalidOperationException>(() => billIt.PaymentDefaults = (Payment)charged.Parent);
        }

        [Fact]
        public void FieldChecks_RefuseAValuePastItsLimitAndKeepTheOldOne()
        {
            Payment payment = gateway.NewBillIt().CreatePayment();
            payment.CreditCardCode = "123";
            // 28800 is the largest timeout accepted. Both 28801 and -1 are refused below.
            payment.DuplicateCheckTimeout = 28800;
            payment.CustomerTaxId = "123456789";

            // A refused value leaves the old one in place, and the exception message names both
            // the property and the value.
            ArgumentException refused = Assert.Throws<ArgumentException>(() => payment.CreditCardCode = "12345");
            Assert.Contains("CreditCardCode", refused.Message);
            Assert.Contains("12345", refused.Message);
            Assert.Equal("123", payment.CreditCardCode);

            Assert.Contains("DuplicateCheckTimeout", Assert.Throws<ArgumentException>(() => payment.DuplicateCheckTimeout = 28801).Message);
            Assert.Throws<ArgumentException>(() => payment.DuplicateCheckTimeout = -1);
            Assert.Equal(28800, payment.DuplicateCheckTimeout);

            // CustomerTaxId must be exactly nine digits, so eight, ten, or a letter among them are
            // all refused.
            Assert.Contains("CustomerTaxId", Assert.Throws<ArgumentException>(() => payment.CustomerTaxId = "12345678").Message);
            Assert.Throws<ArgumentException>(() => payment.CustomerTaxId = "1234567890");
            Assert.Throws<ArgumentException>(() => payment.CustomerTaxId = "12345678x");
            Assert.Equal("123456789", payment.CustomerTaxId);

            // A State of 41 characters is refused, which puts its limit below 41.
            Assert.Throws<ArgumentException>(() => payment.CustomerBillTo.State = new string('S', 41));
        }

        [Fact]
        public void RequestText_WritesEachDataTypeInTheGatewaysForm()
        {
            Payment payment = gateway.NewBillIt().CreatePayment();
            payment.Amount = 12.5m;
            payment.CreditCardExpiration = new DateTime(2027, 6, 30);
            payment.CustomerDriversLicenseDOB = new DateTime(1980, 3, 5);
            payment.IsRecurringBilling = true;
            payment.IsTaxExempt = false;
            payment.CustomerType = CustomerType.Business;
            payment.CustomerIP = "10.0.0.1&x=y";

            string text = payment.RequestText;
            // The form opens with a fixed header. The delimiter (comma) and encapsulator (pipe) it
            // asks for are URL-encoded, and they match the server's defaults.
            Assert.StartsWith("x_version=3.1&x_delim_data=TRUE&x_relay_response=FALSE&x_delim_char=%2C&x_encap_char=%7C&", text);
            // 12.5 goes out unpadded, and the & after it rules out trailing digits. Dates are
            // written as MM-yyyy and yyyy-MM-dd, the two flags as YES and FALSE, Business as B,
            // and the IP is URL-encoded.
            foreach (string field in new[] { "x_test_request=TRUE", "x_login=login-1", "x_amount=12.5&", "x_exp_date=06-2027",
                "x_drivers_license_dob=1980-03-05", "x_recurring_billing=YES", "x_tax_exempt=FALSE",
                "x_customer_organization_type=B", "x_customer_ip=10.0.0.1%26x%3Dy" })
            {
                Assert.Contains(field, text);
            }
        }

        [Fact]
        public void CustomerNotify_SendsTrueOrFalseAndLeavesTheGatewayDefaultUnsent()
        {
            Payment payment = gateway.NewBillIt().CreatePayment();
            Assert.DoesNotContain("x_email_customer", payment.RequestText);

            payment.CustomerNotify = CustomerNotifyOption.SendEmail;
            Assert.Contains("x_email_customer=TRUE", payment.RequestText);
            payment.CustomerNotify = CustomerNotifyOption.DoNotSendEmail;
            Assert.Contains("x_email_customer=FALSE", payment.RequestText);
            // Going back to UseGatewayDefault removes the field again, rather than sending some
            // third value.
            payment.CustomerNotify = CustomerNotifyOption.UseGatewayDefault;
            Assert.DoesNotContain("x_email_customer", payment.RequestText);
        }

        /// <summary>
        /// Single throws if the reply has no value with the key, or more than one.
        /// </summary>
        internal static object Value(Response response, string key)
        {
            return response.Values.Cast<ResponseValue>().Single(value => value.Key == key).Value;
        }
    }
}
