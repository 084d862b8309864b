/*
 * Runs a payment and a subscription only through the COM interfaces (IBillIt, IPayment, IResponse,
 * ISubscription), against the loopback gateway server that GatewayFixture shares with the Gateway
 * collection. Enum-typed settings and results cross these interfaces as ints, so each expected
 * enum is cast before it is compared. The test also walks the collections by enumeration and by
 * index, to check that the interface views agree with the typed ones.
 */
using System;

using BraneLia.BillIt;
using BraneLia.BillIt.Interop;
using Xunit;

namespace BillIt.Tests
{
    [Collection("Gateway")]
    public class ComSurfaceTests
    {
        private readonly GatewayFixture gateway;

        public ComSurfaceTests(GatewayFixture gateway)
        {
            this.gateway = gateway;
        }

        [Fact]
        public void Interfaces_GiveTheSameResultsAsTheTypedCalls()
        {
            IBillIt billIt = gateway.NewBillIt();

            IPayment cardPresent = billIt.CreateCPPayment();
            // A card-present payment starts as Retail with an Unknown device, read here as ints.
            Assert.Equal((int)MarketType.Retail, cardPresent.MarketType);
            Assert.Equal((int)DeviceType.Unknown, cardPresent.DeviceType);

            IPayment payment = billIt.CreatePayment();
            payment.RequestType = (int)PaymentRequestType.AuthorizeOnly;
            payment.CreditCardNumber = PaymentJobTests.Card;
            payment.CreditCardExpiration = PaymentJobTests.Expiry;
            payment.OrderLineItems.Add("A1", "Book", "", 2, 4.00m, false);
            payment.Tax.Add(0.80m);
            payment.Amount = payment.CalculateTotalAmount(true, true, false, false);
            int items = 0;
            foreach (IOrderLineItem item in payment.OrderLineItems)
            {
                Assert.Equal("Book", item.Name);
                items++;
            }
            Assert.Equal(1, items);
            Assert.Equal(0.80m, payment.Tax[0].Amount);

            IResponse response = payment.Submit();
            Assert.Equal((int)ResultValue.Success, response.Result);
            Assert.Same(payment, response.Parent);
            Assert.Equal("8.80", ((IResponseValue)response.Values["Amount"]).Value);
            // An int index is a position, and the first value in reply order is ResponseCode.
            Assert.Equal("ResponseCode", ((IResponseValue)response.Values[0]).Key);
            Assert.Null(response.Values["NoSuchKey"]);
            int values = 0;
            foreach (IResponseValue value in response.Values)
            {
                Assert.Same(response, value.Parent);
                values++;
            }
            Assert.Equal(response.Values.Count, values);
            Assert.Equal("1", ((IResponseMessage)response.Messages[0]).Label);
            Assert.Equal((int)HashResult.Success, response.ValidateHash(GatewayFixture.HashKey));
            // The payment was AUTH_ONLY, so the server still holds it as uncaptured and accepts
            // this one capture of its id.
            Assert.Equal((int)ResultValue.Success, billIt.CaptureAuthorizedPayment(response.TransactionId).Result);

            ISubscription subscription = billIt.CreateSubscription((int)SubscriptionRequestType.Create);
            subscription.IntervalUnit = (int)SubscriptionIntervalUnit.Months;
            subscription.IntervalLength = 3;
            subscription.TotalOccurrences = 4;
            subscription.StartDate = new DateTime(2031, 1, 15);
            subscription.Amount = 5.00m;
            subscription.CreditCardNumber = PaymentJobTests.Card;
            subscription.CreditCardExpiration = PaymentJobTests.Expiry;
            subscription.CustomerBillTo.LastName = "Lovelace";
            IResponse created = subscription.Submit();
            Assert.Equal((int)ResultValue.Success, created.Result);
            // The subscription reply carries no hash field, so hash checking reports NotSupported
            // rather than a mismatch.
            Assert.Equal((int)HashResult.NotSupported, created.ValidateHash(GatewayFixture.HashKey));
            // For a subscription, TransactionId holds the subscription id the server issued, which
            // is what the cancel looks up.
            Assert.Equal((int)ResultValue.Success, billIt.CancelSubscription(created.TransactionId).Result);
        }
    }
}
