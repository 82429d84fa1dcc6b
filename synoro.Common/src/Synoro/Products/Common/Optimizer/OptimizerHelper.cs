/*
 * Prepares a process that hosts the optimizer. Initialize sets the build variant on
 * OptimizationCore by reflection, resolves the InitDemoVersion export from an already loaded
 * native library, and checks the license against the command-line arguments; only if that check
 * passes does it call the export. CheckLicense also serves informational switches: --hwId prints
 * or writes the hardware id and stops, while --licStatus and --features print license details
 * before the validity result is returned. The kernel32 imports let callers load and free the
 * native library whose handle Initialize expects.
 */
using Synoro.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Synoro.Products.Common.Optimizer
{
    public static class OptimizerHelper
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Returns false without calling the native export when the license check fails or --hwId
        /// was given. The export's address is looked up before the check but used only after it.
        /// </summary>
        public static bool Initialize(string[] args, string prodType, string licensePath, IntPtr lib)
        {
            SetBuildVariant();

            IntPtr ptr = GetDemoProcAddress(lib);

            if (!CheckLicense(args, prodType, licensePath))
            {
                return false;
            }
            InitDemoVariant(ptr);
            return true;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DGInitDemoVersion([MarshalAs(UnmanagedType.LPWStr)] string variant, int code);

        /// <summary>
        /// GetProcAddress yields IntPtr.Zero if lib has no export of this name.
        /// </summary>
        private static IntPtr GetDemoProcAddress(IntPtr lib)
        {
            return GetProcAddress(lib, "InitDemoVersion");
        }

        private static void InitDemoVariant(IntPtr ptr)
        {
            // The pointer is wrapped in a cdecl delegate whose string argument is marshalled as
            // UTF-16.
            DGInitDemoVersion initDemoVersion = (DGInitDemoVersion)Marshal.GetDelegateForFunctionPointer(
                ptr, typeof(DGInitDemoVersion));
            var pid = Process.GetCurrentProcess().Id;
            // The second argument is the current process id XOR 0x44, e.g. pid 100 gives 32.
            initDemoVersion("Demo Version", pid ^ 0x44);
        }

        private static void SetBuildVariant()
        {
            // SetBuildVariant is non-public and static, so it is reached by reflection. GetMethod
            // returns null if no such method exists, and the Invoke call would then throw
            // NullReferenceException.
            typeof(OptimizationCore).GetMethod("SetBuildVariant",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy)
                .Invoke(null, new object[] { "Demo Version" });
        }

        /// <summary>
        /// Scans every argument first, then loads the license from a file under the common
        /// application data folder. It then optionally prints status and features, and finally
        /// returns whether the current license status is valid.
        /// </summary>
        private static bool CheckLicense(IReadOnlyList<string> args, string prodType, string licensePath)
        {
            bool reqLicStatus = false;
            bool reqFeatures = false;

            // A --hwId switch returns at once, so arguments after it are not examined and no
            // license is loaded.
            for (int i = 0; i < args.Count; i++)
            {
                string arg = args[i];

                if (arg == "--hwId")
                {
                    var hwId = Licensing.GetHardwareId();
                    var msg = "Hardware ID: " + hwId;
                    // The argument after --hwId is taken as an output path unless it is absent or
                    // starts with --. For example, "--hwId hw.txt" writes the file, but "--hwId
                    // --features" prints to the console.
                    var nextArg = i + 1 < args.Count ? args[i + 1] : null;

                    if (nextArg != null && !nextArg.StartsWith("--") && IsArgumentValidPath(nextArg))
                    {
                        // The file is written as UTF-8, and a null or empty hardware id writes an
                        // error text instead.
                        File.WriteAllText(nextArg,
                            !string.IsNullOrEmpty(hwId) ? msg : "Hardware ID: ERROR! Could not obtain HW id!", Encoding.UTF8);
                    }
                    else
                    {
                        Console.WriteLine(!string.IsNullOrEmpty(hwId)
                            ? msg
                            : "Hardware ID: ERROR! Could not obtain HW id!");
                    }
                    // Returns false even though the id was produced, so Initialize stops here.
                    return false;
                }
                if (arg == "--licStatus")
                    reqLicStatus = true;
                if (arg == "--features")
                    reqFeatures = true;
            }

            // GetFolderPath returns an empty string when the folder cannot be resolved, which the
            // next check handles.
            var commonDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            if (commonDataFolder != "")
            {
                // The variable is reused to hold the license file path combined under that folder.
                commonDataFolder = Path.Combine(commonDataFolder, licensePath);

                if (File.Exists(commonDataFolder))
                {
                    // A failed load only prints a message here; the value that counts is the
                    // status read at the end.
                    LicenseStatus status = Licensing.LoadProductionLicense(prodType, commonDataFolder, null, false);
                    if (status != LicenseStatus.LicenseValid)
                    {
                        Console.WriteLine("Loading a valid license failed.");
                    }
                }
                else
                {
                    Console.WriteLine("License not found.");
                    // A missing file ends the check before any status or feature output is
                    // printed.
                    return false;
                }
            }
            else
            {
                Console.WriteLine("Cannot not access special folder ProgramData.");
                return false;
            }

            if (reqLicStatus)
            {
                // Get the license status, which can be:
                //	Valid			The license is valid, activated, and not expired.
                //	NoLicense		Status before loading a license.
                //	Expired			The license has expired.
                //	Invalid			There was an error loading the license.
                LicenseStatus expirationStatus = Licensing.GetLicenseStatus();
                // Only a valid license prints an expiration line. GetExpirationDate returning
                // false is reported as a license that does not expire.
                if (expirationStatus == LicenseStatus.LicenseValid)
                {
                    Console.WriteLine("License is valid.");
                    int expYear, expMonth, expDay;
                    string date;
                    // Month and day are zero-padded to two digits, so month 3 prints as 03.
                    if (Licensing.GetExpirationDate(out expYear, out expMonth, out expDay))
                        date = string.Format("Expiration date: {0}-{1:00}-{2:00}", expYear, expMonth, expDay);
                    else
                        date = "This license does not expire.";

                    Console.WriteLine(date);
                }
                else if (expirationStatus == LicenseStatus.LicenseExpired)
                {
                    Console.WriteLine("This license has expired.");
                }
                else if (expirationStatus == LicenseStatus.NoLicense)
                {
                    Console.WriteLine("License not found.");
                }
                else
                {
                    Console.WriteLine("Invalid license.");
                }
            }
            if (reqFeatures)
            {
                // Check for each possible license flag.
                Console.Write("Supported Features: {");
                bool isFirst = true;
                // Flags 0 through 15 are probed, and the set ones are printed comma-separated in
                // braces. For example, flags 2 and 5 give {2,5}, and no set flags give {}.
                for (int i = 0; i < 16; i++)
                {
                    if (Licensing.GetCustomLicenseFlag(i))
                    {
                        if (!isFirst)
                            Console.Write(",");
                        Console.Write(i);
                        isFirst = false;
                    }
                }
                Console.WriteLine("}");
            }

            // The result comes from the status at this point, not from the load call, so
            // --licStatus and --features only print and never change it.
            return Licensing.GetLicenseStatus() == LicenseStatus.LicenseValid;
        }

        /// <summary>
        /// Treats the argument as a usable path when Path.GetFullPath accepts it; any exception,
        /// such as one for invalid characters, yields false. Whether the file exists is not
        /// checked.
        /// </summary>
        private static bool IsArgumentValidPath(string nextArg)
        {
            try
            {
                Path.GetFullPath(nextArg);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
