// Stand-in for the payment gateway: starts GatewayServer on 127.0.0.1 until the process is ended.
using System;
using System.Threading;

namespace GatewayStub
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Gateway.exe PORT MD5_HASH_KEY");
                return 2;
            }

            GatewayServer server = new GatewayServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("Gateway stand-in listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
