using System;
using System.Collections;
using System.Diagnostics;

using Microsoft.Win32;

namespace BraneLia.BillIt.Common
{
    /// <summary>
    /// Sets up the library's tracing: a switch that takes its level from the program's
    /// configuration, a listener for the trace file registered under IBillItRegistryKey, and the
    /// Messages list that collects everything traced. A failure is kept, not thrown.
    /// </summary>
    internal static class TraceHelper
    {
        private static readonly ArrayList messages = ArrayList.Synchronized(new ArrayList());
        private static TraceListener messagesListener = null;
        private static string listenedTraceFile = null;
        private static bool errorOccurred = false;
        private static Exception lastException = null;

        internal static ArrayList Messages
        {
            get { return messages; }
        }

        internal static bool ErrorOccurred
        {
            get { return errorOccurred; }
        }

        internal static Exception LastException
        {
            get { return lastException; }
        }

        /// <summary>
        /// Returns null, with ErrorOccurred and LastException set, when configuring fails.
        /// </summary>
        internal static TraceSwitch ConfigureTrace(string switchName, string description, out string traceFileName)
        {
            TraceSwitch traceSwitch = null;
            traceFileName = null;
            errorOccurred = false;
            lastException = null;

            try
            {
                traceSwitch = new TraceSwitch(switchName, description);

                // Every write reaches the trace file at once, while the program runs.
                Trace.AutoFlush = true;

                if (null == messagesListener)
                {
                    messagesListener = new MessagesListener();
                    Trace.Listeners.Add(messagesListener);
                }

                traceFileName = GetRegisteredValue("TraceFile");

                if (!String.IsNullOrEmpty(traceFileName) && traceFileName != listenedTraceFile)
                {
                    Trace.Listeners.Add(new TextWriterTraceListener(traceFileName));
                    listenedTraceFile = traceFileName;
                }
            }
            catch (Exception exc)
            {
                errorOccurred = true;
                lastException = exc;
            }

            return traceSwitch;
        }

        /// <summary>
        /// Reads a text value under the current user's IBillItRegistryKey; null when there is none.
        /// </summary>
        internal static string GetRegisteredValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryConstants.IBillItRegistryKey))
            {
                return (null == key) ? null : key.GetValue(name) as string;
            }
        }

        /// <summary>
        /// Adds each traced line to Messages; text written without a line end waits for the next
        /// line.
        /// </summary>
        private class MessagesListener : TraceListener
        {
            private string pending = String.Empty;

            public override void Write(string message)
            {
                pending += message;
            }

            public override void WriteLine(string message)
            {
                messages.Add(pending + message);
                pending = String.Empty;
            }
        }
    }
}
