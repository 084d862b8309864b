/*
 * Runs subscription requests against the gateway shared by the "Gateway" collection and checks
 * both the XML each Subscription builds and the Response that returns. Tests get a BillIt from the
 * fixture, fill in or submit a Subscription, then parse its RequestText and look up elements by
 * slash path in the schema namespace. A submitted Subscription must reject further changes, and a
 * Response's Parent leads back to the Subscription that sent it.
 */
using System;
using System.Xml;

using BraneLia.BillIt;
using Xunit;

namespace BillIt.Tests
{
    /// <summary>
    /// Tests in the "Gateway" collection share one GatewayFixture instance, and xUnit does not run
    /// them in parallel with each other.
    /// </summary>
    [Collection("Gateway")]
    public class SubscriptionJobTests
    {
        /// <summary>
        /// Namespace URI of every request element; At binds it to the prefix "a" because XPath
        /// cannot match namespaced elements by an unprefixed name.
        /// </summary>
        const string Schema = "AnetApi/xml/v1/schema/AnetApiSchema.xsd";

        private readonly GatewayFixture gateway;

        public SubscriptionJobTests(GatewayFixture gateway)
        {
            this.gateway = gateway;
        }

        /// <summary>
        /// Creates a monthly subscription of twelve occurrences and returns the id the gateway
        /// assigned, read from TransactionId; the success check stops the calling test here if
        /// creation fails.
        /// </summary>
        string CreateOne(BraneLia.BillIt.BillIt billIt)
        {
            Response created = billIt.SubmitSubscription(SubscriptionIntervalUnit.Months, 1, new DateTime(2031, 1, 15), 12, 9.95m,
                "Ada", "Lovelace", PaymentJobTests.Card, PaymentJobTests.Expiry);
            Assert.Equal(ResultValue.Success, created.Result);
            return created.TransactionId;
        }

        static XmlElement Parse(string requestText)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(requestText);
            return xml.DocumentElement;
        }

        /// <summary>
        /// Turns a slash path into a prefixed XPath, e.g. "subscription/amount" becomes
        /// "a:subscription/a:amount", evaluated from the root; returns null when nothing matches,
        /// which the tests use to prove an element was left out.
        /// </summary>
        static string At(XmlElement root, string path)
        {
            XmlNamespaceManager names = new XmlNamespaceManager(root.OwnerDocument.NameTable);
            names.AddNamespace("a", Schema);
            XmlNode node = root.SelectSingleNode("a:" + path.Replace("/", "/a:"), names);
            return node == null ? null : node.InnerText;
        }

        [Fact]
        public void SubmitSubscription_CreatesOneWithANewId()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();

            Assert.NotEqual("", CreateOne(billIt));
            // Two further creations must not reuse an id.
            Assert.NotEqual(CreateOne(billIt), CreateOne(billIt));
        }

        [Fact]
        public void CreateSubscription_WritesOnlyTheGivenPartsAndIsLockedOnceSubmitted()
        {
            Subscription subscription = gateway.NewBillIt().CreateSubscription(SubscriptionRequestType.Create);
            subscription.ReferenceId = "ref-8";
            subscription.IntervalUnit = SubscriptionIntervalUnit.Days;
            subscription.IntervalLength = 7;
            subscription.StartDate = new DateTime(2031, 3, 5);
            subscription.TotalOccurrences = 4;
            subscription.Amount = 1.50m;
            subscription.BankAccountType = BankAccountType.BusinessChecking;
            subscription.BankRoutingNumber = "123456789";
            subscription.BankAccountNumber = "987654321";

            // Only the values set above should show up as subscription parts in the XML that will
            // be sent.
            XmlElement root = Parse(subscription.RequestText);
            Assert.Equal("ARBCreateSubscriptionRequest", root.LocalName);
            Assert.Equal(Schema, root.NamespaceURI);
            Assert.Equal("login-1", At(root, "merchantAuthentication/name"));
            Assert.Equal("ref-8", At(root, "refId"));
            Assert.Equal("days", At(root, "subscription/paymentSchedule/interval/unit"));
            // Dates go out as year-month-day and the amount keeps two decimals, so 1.50m is
            // written "1.50", not "1.5".
            Assert.Equal("2031-03-05", At(root, "subscription/paymentSchedule/startDate"));
            Assert.Equal("1.50", At(root, "subscription/amount"));
            Assert.Equal("businessChecking", At(root, "subscription/payment/bankAccount/accountType"));
            // Parts never assigned must be missing entirely, not present as empty elements.
            foreach (string left in new[] { "subscription/name", "subscription/trialAmount", "subscription/payment/creditCard",
                "subscription/order", "subscription/customer", "subscription/billTo", "subscription/shipTo" })
            {
                Assert.Null(At(root, left));
            }

            // RequestText was read first: the values must not meet a key they already hold.
            Response created = subscription.Submit();
            Assert.Equal(ResultValue.Success, created.Result);
            Assert.Equal("ref-8", PaymentJobTests.Value(created, "refId"));
            Assert.Equal(created.TransactionId, PaymentJobTests.Value(created, "subscriptionId"));
            // After Submit the subscription is frozen for setters and for a second Submit alike.
            Assert.Throws<InvalidOperationException>(() => subscription.Amount = 2.00m);
            Assert.Throws<InvalidOperationException>(() => subscription.Submit());
        }

        [Fact]
        public void UpdateSubscription_NeedsAKnownId()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();
            Subscription update = billIt.CreateSubscription(SubscriptionRequestType.Update);
            update.SubscriptionId = CreateOne(billIt);
            update.Amount = 12.00m;
            // Only year and month of the expiration are written: 2032-04-01 becomes "2032-04".
            update.CreditCardExpiration = new DateTime(2032, 4, 1);

            XmlElement root = Parse(update.RequestText);
            Assert.Equal(update.SubscriptionId, At(root, "subscriptionId"));
            Assert.Equal("2032-04", At(root, "subscription/payment/creditCard/expirationDate"));
            Assert.Equal(ResultValue.Success, update.Submit().Result);

            Subscription unknown = billIt.CreateSubscription(SubscriptionRequestType.Update);
            // An id of "1" is expected not to exist on the gateway, which answers with code E00035
            // as a failed result.
            unknown.SubscriptionId = "1";
            unknown.Amount = 12.00m;
            Response refused = unknown.Submit();
            Assert.Equal(ResultValue.Error, refused.Result);
            Assert.True(refused.ErrorsOccurred);
            Assert.Equal("E00035", refused.ReasonCode);
            Assert.Equal("The subscription cannot be found.", refused.ReasonText);
        }

        [Fact]
        public void CancelSubscription_CancelsAKnownIdOnce()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();
            string id = CreateOne(billIt);

            Response cancelled = billIt.CancelSubscription(id);
            Assert.Equal(ResultValue.Success, cancelled.Result);
            // Parent is the Subscription that sent the request, so its RequestText shows the
            // cancel XML BillIt built.
            XmlElement root = Parse(((Subscription)cancelled.Parent).RequestText);
            Assert.Equal("ARBCancelSubscriptionRequest", root.LocalName);
            Assert.Equal(id, At(root, "subscriptionId"));

            // Cancelling the same id again, or an unknown one, comes back as an error.
            Assert.Equal(ResultValue.Error, billIt.CancelSubscription(id).Result);
            Assert.Equal(ResultValue.Error, billIt.CancelSubscription("1").Result);
        }

        [Fact]
        public void SubscriptionDefaults_StartNewSubscriptions()
        {
            BraneLia.BillIt.BillIt billIt = gateway.NewBillIt();
            Subscription template = billIt.CreateSubscription(SubscriptionRequestType.Create);
            template.Name = "Gold";
            template.CustomerBillTo.Company = "Analytical Engines";
            // Assigning a template as SubscriptionDefaults makes later CreateSubscription calls
            // start from its values and the BillIt's gateway URL.
            billIt.SubscriptionDefaults = template;

            Subscription subscription = billIt.CreateSubscription(SubscriptionRequestType.Create);
            Assert.Equal("Gold", subscription.Name);
            Assert.Equal("Analytical Engines", subscription.CustomerBillTo.Company);
            Assert.Equal(gateway.Url, subscription.GatewayUrl);
            // Reading the defaults back still gives the template's name after a subscription was
            // made from them.
            Assert.Equal("Gold", billIt.SubscriptionDefaults.Name);

            // SubmitSubscription starts from the same defaults, so its request carries the
            // template's name and bill-to company beside the given schedule and card.
            Response created = billIt.SubmitSubscription(SubscriptionIntervalUnit.Months, 1, new DateTime(2031, 1, 15), 12, 9.95m,
                "Ada", "Lovelace", PaymentJobTests.Card, PaymentJobTests.Expiry);
            Assert.Equal(ResultValue.Success, created.Result);
            XmlElement root = Parse(((Subscription)created.Parent).RequestText);
            Assert.Equal("Gold", At(root, "subscription/name"));
            Assert.Equal("Analytical Engines", At(root, "subscription/billTo/company"));

            // Cancelling drops what the cancel request has no place for.
            Response cancelled = billIt.CancelSubscription(created.TransactionId);
            Assert.Equal(ResultValue.Success, cancelled.Result);
            Assert.Null(At(Parse(((Subscription)cancelled.Parent).RequestText), "subscription"));
        }
    }
}
