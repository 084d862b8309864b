using System;
using System.Net;
using System.Net.Sockets;

using BraneLia.BillIt;
using GatewayStub;
using Xunit;

namespace BillIt.Tests
{
    /// <summary>
    /// Starts the gateway stand-in in-process on a free loopback port, once for all tests.
    /// </summary>
    public sealed class GatewayFixture : IDisposable
    {
        public const string HashKey = "test-hash-key";

        private readonly GatewayServer server;

        public GatewayFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            server = new GatewayServer(port, HashKey);
            server.Start();
            Url = new Uri(server.Url);
        }

        public Uri Url { get; private set; }

        /// <summary>
        /// A BillIt in test mode whose payment and subscription defaults point at the stand-in.
        /// </summary>
        public BraneLia.BillIt.BillIt NewBillIt()
        {
            BraneLia.BillIt.BillIt billIt = new BraneLia.BillIt.BillIt();
            billIt.MerchantId = "login-1";
            billIt.TransactionKey = "key-1";
            billIt.TestMode = true;
            billIt.PaymentDefaults.GatewayUrl = Url;
            billIt.SubscriptionDefaults.GatewayUrl = Url;
            return billIt;
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    [CollectionDefinition("Gateway")]
    public class GatewayCollection : ICollectionFixture<GatewayFixture>
    {
    }
}
