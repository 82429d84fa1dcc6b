using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Synoro.Security.Options;
using Microsoft.Win32;

namespace Synoro.Products.Common.LicenseTool
{
    public class LicenseChecker
    {
        /// <summary>
        /// Creates a process for passed executable and checks the license using given arguments. 
        /// Redirect the output to a process intern output variable which is returned. 
        /// </summary>
        /// <param name="executablePath">the executable to be checked for valid license</param>
        /// <param name="message">the messages returned from the executable</param>
        /// <returns>true if the executable reports a valid license</returns>
        public static bool CheckLicense(string executablePath, out string message)
        {
            // create process, use path and license status command
            System.Diagnostics.Process licenseStatus = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    FileName = executablePath, Arguments = "--licStatus", UseShellExecute = false,
                    RedirectStandardOutput = true, WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                    CreateNoWindow = true
                }
            };

            // Only standard output is redirected, so anything the executable writes to standard
            // error is not captured.
            licenseStatus.Start();

            // Output is read to the end before WaitForExit, so the child cannot block on a full
            // output pipe while this thread waits for it to exit.
            string licenseStatusMessage = licenseStatus.StandardOutput.ReadToEnd();
            licenseStatus.WaitForExit();

            message = licenseStatusMessage;
            // Validity rests only on this ordinal, case-sensitive substring. The whole output is
            // returned, and the status panel expects at least two lines in it: a message, then the
            // validity time.
            return licenseStatusMessage.Contains("License is valid");
        }

        public static List<int> GetRegisteredFeatures(string executablePath)
        {
            // The list stays empty when the executable prints nothing or no feature block is
            // found.
            List<int> features = new List<int>();
            // create process, use path and feature command
            System.Diagnostics.Process licenseStatus = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    FileName = executablePath, Arguments = "--features", UseShellExecute = false,
                    RedirectStandardOutput = true, WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                    CreateNoWindow = true
                }
            };

            licenseStatus.Start();

            string licenseStatusMessage = licenseStatus.StandardOutput.ReadToEnd();
            licenseStatus.WaitForExit();

            // check result of feature command
            if (!string.IsNullOrEmpty(licenseStatusMessage))
            {
                // This matches the braces after "Supported Features:". For example, "Supported
                // Features: {1,4,7}" gives the group "1,4,7". Lazy matching stops at the first
                // closing brace.
                Regex regex = new Regex(@".*Supported\sFeatures:\s\{(?<digit>.*?)\}.*",
                    RegexOptions.IgnoreCase);
                var match = regex.Match(licenseStatusMessage);
                var grp = match.Groups;

                // if group digit exists, split the numbers and convert the digits to features
                if (grp["digit"] != null && !string.IsNullOrEmpty(grp["digit"].Value))
                {
                    // Each comma-separated entry must parse as an integer, or Convert.ToInt32
                    // throws. Whitespace around a number is accepted, but an empty entry such as
                    // in "1,,2" is not.
                    features = grp["digit"].Value.Split(',').Select(x => Convert.ToInt32(x)).ToList();
                }
            }
            return features;
        }

        /// <summary>
        /// Returns current license state.
        /// Creates or modifies a registry entry wich result in the state of the application.
        /// </summary>
        /// <param name="productName">the product</param>
        public static int GetRegistryLicenseState(string productName)
        {
            // -1 marks "not read yet". If the registry access below throws, the catch leaves it as
            // -1. The caller then casts -1 to LicenseState, and no panel matches it.
            int state = -1;
            // use CurrentUser if 32bit on 32bit/64bit
            // use LocalMachine if 64bit on 64bit
            string productKeyString = $@"Software\synoro\{productName}";

            try
            {
                // first read from wrong HKEY, because we want to be able to update the company profile w/o that the client needs administrator permissions to set values in HKEY_LOCAL_MACHINE
                RegistryKey productKey = RegistryExtensions.GetKey(false, productKeyString, true);
                // A key found by the first lookup wins, even if a key also exists under the other
                // hive.
                if (productKey != null)
                {
                    state = RegistryExtensions.GetValue(productKey, "LicenseState", -1);
                }
                else
                {
                    // try reading from correct HKEY
                    productKey = RegistryExtensions.GetKey(true, productKeyString, true);
                    if (productKey == null)
                    {
                        // The key is created only when neither lookup finds it, so that the
                        // default state below can be stored.
                        productKey = RegistryExtensions.CreateKey(true, productKeyString);
                    }
                    state = RegistryExtensions.GetValue<int>(productKey, "LicenseState", -1);
                }

                // On first use, the missing value is replaced by 0 and persisted, so later reads
                // return 0 instead of -1.
                if (state == -1)
                {
                    RegistryExtensions.SetValue(productKey, "LicenseState", 0, RegistryValueKind.DWord);
                    state = 0;
                }
            }
            catch
            {
            }

            return state;
        }

        /// <summary>
        /// Sets current license state.
        /// Creates or modifies a registry entry wich result in the state of the application.
        /// </summary>
        /// <param name="productName">the product</param>
        /// <param name="state">the state</param>
        public static void SetRegistryLicenseState(string productName, int state)
        {
            string productKeyString = $@"Software\synoro\{productName}";

            // Registry failures are swallowed, so a failed write leaves the previously stored
            // state in place.
            try
            {
                // first read from wrong HKEY, because we want to be able to update the company profile w/o that the client needs administrator permissions to set values in HKEY_LOCAL_MACHINE
                var productKey = RegistryExtensions.GetKey(false, productKeyString, true);
                if (productKey == null)
                {
                    // try using correct HKEY
                    productKey = RegistryExtensions.GetKey(true, productKeyString, true);

                    // create HKEY
                    if (productKey == null)
                    {
                        // The key is created in the same place that GetRegistryLicenseState
                        // creates it, so a later read finds the value written here.
                        productKey = RegistryExtensions.CreateKey(true, productKeyString);
                    }
                }

                // set license state
                RegistryExtensions.SetValue(productKey, "LicenseState", state, RegistryValueKind.DWord);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets installation path of product.
        /// </summary>
        /// <param name="productName">the product</param>
        /// <returns>installation path</returns>
        public static string GetInstallationPath(string productName)
        {
            string productKeyString = $@"Software\synoro\{productName}";

            try
            {
                // first read from wrong HKEY, because we want to be able to update the company profile w/o that the client needs administrator permissions to set values in HKEY_LOCAL_MACHINE
                RegistryKey productKey = RegistryExtensions.GetKey(false, productKeyString, true);
                if (productKey == null)
                {
                    // try reading from correct HKEY
                    productKey = RegistryExtensions.GetKey(true, productKeyString, true);
                    if (productKey == null)
                    {
                        // An empty result makes the callers' Path.Combine return the bare
                        // executable name.
                        return "";
                    }
                }

                return RegistryExtensions.GetValue(productKey, "InstallationPath", "");
            }
            catch
            {
            }

            return "";
        }
    }
}
