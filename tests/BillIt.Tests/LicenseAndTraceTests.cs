/*
 * Checks that no license key is ever accepted, whether it comes from a file, from constructor
 * arguments or from SetLicenseKey. It also checks that an unlicensed BillIt refuses to move a
 * payment or a subscription to another gateway URL. The tracing test checks that a step is written
 * to both TraceMessages and the trace file only when it is logged at or above the TraceLevel in
 * force at the time.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;

using BraneLia.BillIt;
using BraneLia.BillIt.Interop;
using Xunit;

namespace BillIt.Tests
{
    [Collection("Gateway")]
    public class LicenseAndTraceTests
    {
        private readonly GatewayFixture gateway;

        public LicenseAndTraceTests(GatewayFixture gateway)
        {
            this.gateway = gateway;
        }

        static string KeyFile()
        {
            string path = Path.GetTempFileName();
            // Every key file has the same three lines (key, name, email), so only the temp path
            // tells one load's trace message from another.
            File.WriteAllLines(path, new[] { "KEY-0000-1111", "Ada Lovelace", "ada@example.com" });
            return path;
        }

        [Fact]
        public void LicenseKey_EveryKeyIsRefusedAndUnlicensedGatewayStaysTheTestOne()
        {
            string path = KeyFile();
            BraneLia.BillIt.BillIt billIt = new BraneLia.BillIt.BillIt(path);
            Assert.False(billIt.IsLicenseKeyValid);
            Assert.Equal(path, billIt.LicenseKeyFilePath);

            Assert.False(billIt.SetLicenseKey("KEY-0000-1111", "Ada Lovelace", "ada@example.com"));
            Assert.False(new BraneLia.BillIt.BillIt("KEY-0000-1111", "Ada Lovelace", "ada@example.com").IsLicenseKeyValid);
            Assert.False(billIt.LoadLicenseKeyFile(path + ".missing"));
            Assert.False(billIt.IsLicenseKeyValid);

            Payment payment = billIt.CreatePayment();
            Assert.Throws<InvalidOperationException>(() => payment.GatewayUrl = gateway.Url);
            // Assigning the current URL back does not throw. Only a change of URL is refused.
            payment.GatewayUrl = payment.GatewayUrl;
            Subscription subscription = billIt.CreateSubscription(SubscriptionRequestType.Create);
            Assert.Throws<InvalidOperationException>(() => subscription.GatewayUrl = gateway.Url);
            subscription.GatewayUrl = subscription.GatewayUrl;
        }

        [Fact]
        public void Tracing_StepsReachTheFileAndMessagesAtTheLevelSet()
        {
            BraneLia.BillIt.BillIt billIt = new BraneLia.BillIt.BillIt();
            ArrayList messages = ((IBillIt)billIt).TraceMessages;
            string traceFile = Path.GetTempFileName();
            string quiet = KeyFile();
            string loud = KeyFile();

            billIt.TraceFile = traceFile;
            // Setting the same file again replaces the first listener and its open file.
            billIt.TraceFile = traceFile;
            billIt.LoadLicenseKeyFile(quiet);
            billIt.TraceLevel = TraceLevel.Verbose;
            billIt.LoadLicenseKeyFile(loud);

            Assert.Contains(messages.Cast<string>(), message => message.Contains("Loading license key file " + loud));
            Assert.DoesNotContain(messages.Cast<string>(), message => message.Contains(quiet));
            // Mono keeps the trace file to the writing process, so another process reads it.
            ProcessStartInfo cat = new ProcessStartInfo("cat", traceFile) { RedirectStandardOutput = true, UseShellExecute = false };
            string text = Process.Start(cat).StandardOutput.ReadToEnd();
            Assert.Contains("Loading license key file " + loud, text);
            Assert.DoesNotContain(quiet, text);
        }
    }
}
