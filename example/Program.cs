// Charges a card, then creates and cancels a subscription, through BillIt in test mode against the
// gateway whose address is the first argument (the stand-in in stubs/Gateway, see the README).
using System;

using BraneLia.BillIt;

namespace Example
{
    static class Program
    {
        static void Main(string[] args)
        {
            Uri gateway = new Uri(args[0]);

            BillIt billIt = new BillIt();
            billIt.MerchantId = "example-login";
            billIt.TransactionKey = "example-key";
            billIt.TestMode = true;
            billIt.PaymentDefaults.GatewayUrl = gateway;
            billIt.SubscriptionDefaults.GatewayUrl = gateway;

            Print("Charge", billIt.SubmitCreditCardPayment(19.99m, "4007000000027", new DateTime(2030, 12, 1), "123"));

            Response created = billIt.SubmitSubscription(SubscriptionIntervalUnit.Months, 1, DateTime.Today.AddDays(1),
                12, 9.95m, "Ada", "Lovelace", "4007000000027", new DateTime(2030, 12, 1));
            Print("Create subscription", created);

            Print("Cancel subscription", billIt.CancelSubscription(created.TransactionId));
        }

        static void Print(string what, Response response)
        {
            Console.WriteLine("{0}: {1}, id {2}, {3} {4}", what, response.Result, response.TransactionId,
                response.ReasonCode, response.ReasonText);
        }
    }
}
