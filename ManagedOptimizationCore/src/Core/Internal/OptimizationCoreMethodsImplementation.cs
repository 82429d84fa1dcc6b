/*
 * Binds fourteen exports of OptimizationCore.Interop to Cdecl delegates in the constructor and
 * exposes each through an IOptimizationCoreMethods method that forwards arguments and results
 * without any checks. The methods query and configure licensing, feature availability, the
 * licensed thread count, the core's path, unloading and a build variant. All of them are global
 * calls that take no native object pointer. Apart from the delegate fields no state is kept, so
 * any required call order is left to the native library. All marshalling rules live in the
 * delegate attributes: UTF-16 string arguments, custom-marshaled string returns, one-byte bool
 * returns and four-byte bool arguments.
 */
using InteropDotNet;
using System;
using System.Runtime.InteropServices;

namespace Synoro.Core.Internal
{
    internal class OptimizationCoreMethodsImplementation : IOptimizationCoreMethods
    {
        /// <summary>
        /// The same library name is loaded again in this constructor, independently of the other
        /// implementation classes. Every entry point is resolved up front, so a zero address makes
        /// Marshal.GetDelegateForFunctionPointer throw during construction rather than on first
        /// call.
        /// </summary>
        public OptimizationCoreMethodsImplementation(InteropDotNet.LibraryLoader loader)
        {
            IntPtr funcAddress = IntPtr.Zero;

            var hLibrary = loader.LoadLibrary("OptimizationCore.Interop", null);

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_GetLicenseStatus");

            OptimizationCore_GetLicenseStatusField = (OptimizationCore_GetLicenseStatusDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_GetLicenseStatusDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_SetOptimizationCorePath");

            OptimizationCore_SetOptimizationCorePathField = (OptimizationCore_SetOptimizationCorePathDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_SetOptimizationCorePathDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_UnloadOptimizationCore");

            OptimizationCore_UnloadOptimizationCoreField = (OptimizationCore_UnloadOptimizationCoreDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_UnloadOptimizationCoreDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_GetDeveloperFeatureStatus");

            OptimizationCore_GetDeveloperFeatureStatusField = (OptimizationCore_GetDeveloperFeatureStatusDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_GetDeveloperFeatureStatusDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_GetProductionFeatureStatus");

            OptimizationCore_GetProductionFeatureStatusField = (OptimizationCore_GetProductionFeatureStatusDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_GetProductionFeatureStatusDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_GetMaxNrLicensedThreads");

            OptimizationCore_GetMaxNrLicensedThreadsField = (OptimizationCore_GetMaxNrLicensedThreadsDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_GetMaxNrLicensedThreadsDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_LoadProductionLicense");

            OptimizationCore_LoadProductionLicenseField = (OptimizationCore_LoadProductionLicenseDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_LoadProductionLicenseDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_SetProductionLicense");

            OptimizationCore_SetProductionLicenseField = (OptimizationCore_SetProductionLicenseDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_SetProductionLicenseDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_GetHardwareId");

            OptimizationCore_GetHardwareIdField = (OptimizationCore_GetHardwareIdDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_GetHardwareIdDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_GetExpirationDate");

            OptimizationCore_GetExpirationDateField = (OptimizationCore_GetExpirationDateDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_GetExpirationDateDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_GetCustomLicenseFlag");

            OptimizationCore_GetCustomLicenseFlagField = (OptimizationCore_GetCustomLicenseFlagDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_GetCustomLicenseFlagDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_GetCustomLicenseParameter");

            OptimizationCore_GetCustomLicenseParameterField = (OptimizationCore_GetCustomLicenseParameterDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_GetCustomLicenseParameterDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_SetBuildVariant");

            OptimizationCore_SetBuildVariantField = (OptimizationCore_SetBuildVariantDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_SetBuildVariantDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "OptimizationCore_GetBuildVariant");

            OptimizationCore_GetBuildVariantField = (OptimizationCore_GetBuildVariantDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(OptimizationCore_GetBuildVariantDelegate));
        }

        /// <summary>
        /// The native return value is read as the underlying integer type of LicenseStatus, so the
        /// enum's size must match what the export returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate LicenseStatus OptimizationCore_GetLicenseStatusDelegate();

        /// <summary>
        /// Each field is assigned once in the constructor and never reassigned, so calls made after
        /// construction never see a null delegate.
        /// </summary>
        private OptimizationCore_GetLicenseStatusDelegate OptimizationCore_GetLicenseStatusField;

        public LicenseStatus OptimizationCore_GetLicenseStatus()
        {
            return OptimizationCore_GetLicenseStatusField();
        }

        /// <summary>
        /// CharSet.Unicode sends path as a null-terminated UTF-16 pointer that is only valid during
        /// the call. Native code has to copy the string if it keeps it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public delegate void OptimizationCore_SetOptimizationCorePathDelegate(string path);

        private OptimizationCore_SetOptimizationCorePathDelegate OptimizationCore_SetOptimizationCorePathField;

        public void OptimizationCore_SetOptimizationCorePath(string path)
        {
            OptimizationCore_SetOptimizationCorePathField(path);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OptimizationCore_UnloadOptimizationCoreDelegate();

        private OptimizationCore_UnloadOptimizationCoreDelegate OptimizationCore_UnloadOptimizationCoreField;

        public void OptimizationCore_UnloadOptimizationCore()
        {
            OptimizationCore_UnloadOptimizationCoreField();
        }

        /// <summary>
        /// The enum crosses as its underlying integer. A value outside DeveloperFeature's named
        /// members is still passed through unchanged, because C# enums accept any value of that
        /// type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate FeatureStatus OptimizationCore_GetDeveloperFeatureStatusDelegate(DeveloperFeature feature);

        private OptimizationCore_GetDeveloperFeatureStatusDelegate OptimizationCore_GetDeveloperFeatureStatusField;

        public FeatureStatus OptimizationCore_GetDeveloperFeatureStatus(DeveloperFeature feature)
        {
            return OptimizationCore_GetDeveloperFeatureStatusField(feature);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate FeatureStatus OptimizationCore_GetProductionFeatureStatusDelegate(ProductionFeature feature);

        private OptimizationCore_GetProductionFeatureStatusDelegate OptimizationCore_GetProductionFeatureStatusField;

        public FeatureStatus OptimizationCore_GetProductionFeatureStatus(ProductionFeature feature)
        {
            return OptimizationCore_GetProductionFeatureStatusField(feature);
        }

        /// <summary>
        /// The native int is returned as is, with no clamping or validation on the managed side.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int OptimizationCore_GetMaxNrLicensedThreadsDelegate();

        private OptimizationCore_GetMaxNrLicensedThreadsDelegate OptimizationCore_GetMaxNrLicensedThreadsField;

        public int OptimizationCore_GetMaxNrLicensedThreads()
        {
            return OptimizationCore_GetMaxNrLicensedThreadsField();
        }

        /// <summary>
        /// All three strings are UTF-16 pointers. forceProductionLicense has no MarshalAs, so it
        /// crosses as a four-byte Win32 BOOL (nonzero means true). The one-byte bool returns below
        /// are declared differently.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public delegate LicenseStatus OptimizationCore_LoadProductionLicenseDelegate(string productId, string fileName, string moduleName, bool forceProductionLicense);

        private OptimizationCore_LoadProductionLicenseDelegate OptimizationCore_LoadProductionLicenseField;

        public LicenseStatus OptimizationCore_LoadProductionLicense(string productId, string fileName, string moduleName, bool forceProductionLicense)
        {
            return OptimizationCore_LoadProductionLicenseField(productId, fileName, moduleName, forceProductionLicense);
        }

        /// <summary>
        /// licenseData is passed as a pointer to its first element and pinned only for the call.
        /// Native code sees no length, so dataSize carries it and must not exceed
        /// licenseData.Length. For example, a 256-byte array goes with dataSize 256.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public delegate LicenseStatus OptimizationCore_SetProductionLicenseDelegate(string productId, byte[] licenseData, int dataSize, string moduleName, bool forceProductionLicense);

        private OptimizationCore_SetProductionLicenseDelegate OptimizationCore_SetProductionLicenseField;

        public LicenseStatus OptimizationCore_SetProductionLicense(string productId, byte[] licenseData, int dataSize, string moduleName, bool forceProductionLicense)
        {
            return OptimizationCore_SetProductionLicenseField(productId, licenseData, dataSize, moduleName, forceProductionLicense);
        }

        /// <summary>
        /// The custom marshaler is named by a string that is resolved at call time. Renaming or
        /// moving ConstCharPtrMarshaler therefore compiles cleanly but fails when this delegate is
        /// first invoked.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        public delegate string OptimizationCore_GetHardwareIdDelegate();

        private OptimizationCore_GetHardwareIdDelegate OptimizationCore_GetHardwareIdField;

        public string OptimizationCore_GetHardwareId()
        {
            return OptimizationCore_GetHardwareIdField();
        }

        /// <summary>
        /// UnmanagedType.I1 reads the return as a single byte. The default four-byte BOOL would
        /// also pick up whatever sits in the upper bytes of the native return register.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool OptimizationCore_GetExpirationDateDelegate(out int year, out int month, out int day);

        private OptimizationCore_GetExpirationDateDelegate OptimizationCore_GetExpirationDateField;

        /// <summary>
        /// The out parameters are forwarded directly, so the native writes land in the caller's
        /// year, month and day variables.
        /// </summary>
        public bool OptimizationCore_GetExpirationDate(out int year, out int month, out int day)
        {
            return OptimizationCore_GetExpirationDateField(out year, out month, out day);
        }

        /// <summary>
        /// flag is passed as a plain int index. The one-byte bool return uses the same I1 rule as
        /// GetExpirationDate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool OptimizationCore_GetCustomLicenseFlagDelegate(int flag);

        private OptimizationCore_GetCustomLicenseFlagDelegate OptimizationCore_GetCustomLicenseFlagField;

        public bool OptimizationCore_GetCustomLicenseFlag(int flag)
        {
            return OptimizationCore_GetCustomLicenseFlagField(flag);
        }

        /// <summary>
        /// CharSet.Unicode governs only paramName. The returned pointer always goes through the
        /// custom marshaler, whatever the CharSet.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        public delegate string OptimizationCore_GetCustomLicenseParameterDelegate(string paramName);

        private OptimizationCore_GetCustomLicenseParameterDelegate OptimizationCore_GetCustomLicenseParameterField;

        public string OptimizationCore_GetCustomLicenseParameter(string paramName)
        {
            return OptimizationCore_GetCustomLicenseParameterField(paramName);
        }

        /// <summary>
        /// variant is passed as a UTF-16 pointer that is valid only during the call, like path
        /// above.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public delegate void OptimizationCore_SetBuildVariantDelegate(string variant);

        private OptimizationCore_SetBuildVariantDelegate OptimizationCore_SetBuildVariantField;

        public void OptimizationCore_SetBuildVariant(string variant)
        {
            OptimizationCore_SetBuildVariantField(variant);
        }

        /// <summary>
        /// This delegate has no string argument for CharSet to affect. The result is produced
        /// entirely by the custom marshaler named in the return attribute.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        public delegate string OptimizationCore_GetBuildVariantDelegate();

        private OptimizationCore_GetBuildVariantDelegate OptimizationCore_GetBuildVariantField;

        public string OptimizationCore_GetBuildVariant()
        {
            return OptimizationCore_GetBuildVariantField();
        }
    }
}
