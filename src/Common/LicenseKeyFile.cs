// Stand-in for the licence check. No key scheme for this library is known, so the check here
// refuses every key and KeyIsValid never becomes true. Reading a key file, keeping its path and
// looking up a registered key file are real; only the check itself is a stand-in.
using System;
using System.Diagnostics;
using System.IO;

namespace BraneLia.BillIt.Common
{
    /// <summary>
    /// The licence key of the process; every BillIt shares the one Instance.
    /// </summary>
    internal sealed class LicenseKeyFile
    {
        private static readonly LicenseKeyFile instance = new LicenseKeyFile();

        private string licenseKeyFilePath = String.Empty;
        private bool keyIsValid = false;

        private LicenseKeyFile()
        {
        }

        internal static LicenseKeyFile Instance
        {
            get { return instance; }
        }

        internal bool KeyIsValid
        {
            get { return keyIsValid; }
        }

        internal string LicenseKeyFilePath
        {
            get { return licenseKeyFilePath; }
        }

        /// <summary>
        /// The file holds the key, the owner's name and the owner's email, one to a line. A missing
        /// or unreadable file is traced and answers false.
        /// </summary>
        internal bool LoadLicenseKeyFileFromPath(string path, TraceSwitch traceSwitch)
        {
            if (null != traceSwitch && traceSwitch.TraceVerbose)
                Trace.WriteLine(String.Format("Loading license key file {0}", path));

            string[] lines = new string[3];
            try
            {
                string[] fileLines = File.ReadAllLines(path);
                Array.Copy(fileLines, lines, Math.Min(fileLines.Length, lines.Length));
            }
            catch (Exception exc)
            {
                if (null != traceSwitch && traceSwitch.TraceError)
                    Trace.WriteLine(String.Format("Cannot read license key file {0}: {1}", path, exc.Message));

                return false;
            }

            licenseKeyFilePath = path;

            return CheckKey(lines[0], lines[1], lines[2], traceSwitch);
        }

        internal bool SetLicenseKeyValues(string key, string ownerName, string ownerEmail, string productName, string assemblyVersion, string fileVersion)
        {
            return CheckKey(key, ownerName, ownerEmail, null);
        }

        /// <summary>
        /// Loads the key file registered as LicenseKeyFile under IBillItRegistryKey, if any.
        /// </summary>
        internal bool FindAndLoadLicenseKeyFile(TraceSwitch traceSwitch)
        {
            string path = TraceHelper.GetRegisteredValue("LicenseKeyFile");

            if (String.IsNullOrEmpty(path))
            {
                if (null != traceSwitch && traceSwitch.TraceVerbose)
                    Trace.WriteLine("No license key file is registered");

                return false;
            }

            return LoadLicenseKeyFileFromPath(path, traceSwitch);
        }

        /// <summary>
        /// The stand-in check: no key is known to be valid, so every key is refused.
        /// </summary>
        private bool CheckKey(string key, string ownerName, string ownerEmail, TraceSwitch traceSwitch)
        {
            keyIsValid = false;

            if (null != traceSwitch && traceSwitch.TraceWarning)
                Trace.WriteLine("The license key is not valid");

            return keyIsValid;
        }
    }
}
