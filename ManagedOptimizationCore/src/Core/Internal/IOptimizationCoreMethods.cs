/*
 * Declares the native entry points of the OptimizationCore.Interop library as interface members.
 * Each member carries a RuntimeDllImport attribute that names that library and the Cdecl calling
 * convention. The members cover the core library's path, unloading, licence loading and status,
 * feature checks, hardware id, expiry date, custom licence values and build variant.
 */
using System;
using System.Runtime.InteropServices;
using InteropDotNet;

namespace Synoro.Core.Internal
{
    public interface IOptimizationCoreMethods
    {
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        LicenseStatus OptimizationCore_GetLicenseStatus();

        /// <summary>
        /// The path is passed as a null-terminated UTF-16 string because of the LPWStr marshaling.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        void OptimizationCore_SetOptimizationCorePath([MarshalAs(UnmanagedType.LPWStr)] string path);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void OptimizationCore_UnloadOptimizationCore();        

        /// <summary>
        /// Developer and production features are queried through separate enum types and separate
        /// exports, though both return FeatureStatus.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        FeatureStatus OptimizationCore_GetDeveloperFeatureStatus(DeveloperFeature feature);
        
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        FeatureStatus OptimizationCore_GetProductionFeatureStatus(ProductionFeature feature);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int OptimizationCore_GetMaxNrLicensedThreads();

        /// <summary>
        /// The bool parameter has no MarshalAs, unlike the I1 returns below, so it uses the default
        /// bool marshaling.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        LicenseStatus OptimizationCore_LoadProductionLicense([MarshalAs(UnmanagedType.LPWStr)] string productId, 
                                                             [MarshalAs(UnmanagedType.LPWStr)] string fileName, 
                                                             [MarshalAs(UnmanagedType.LPWStr)] string moduleName,
                                                             bool forceProductionLicense);

        /// <summary>
        /// The licence bytes travel as a pointer to the array, marked In so nothing is copied back.
        /// The native side gets no length with the array, so dataSize carries the byte count
        /// separately.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        LicenseStatus OptimizationCore_SetProductionLicense([MarshalAs(UnmanagedType.LPWStr)] string productId, 
                                                            [MarshalAs(UnmanagedType.LPArray)] [In] byte[] licenseData, 
                                                            Int32 dataSize, 
                                                            [MarshalAs(UnmanagedType.LPWStr)] string moduleName,
                                                            bool forceProductionLicense);

        /// <summary>
        /// The marshaler is named by a string, so it must match the full type name of
        /// ConstCharPtrMarshaler. Renaming or moving that class breaks this return and the other
        /// two that name it.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        string OptimizationCore_GetHardwareId();

        /// <summary>
        /// The return is marshaled as a one-byte boolean, and the date comes back as three separate
        /// out integers.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        Boolean OptimizationCore_GetExpirationDate(out Int32 year, out Int32 month, out Int32 day);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        Boolean OptimizationCore_GetCustomLicenseFlag(Int32 flag);

        /// <summary>
        /// The name goes in as UTF-16, and the result comes back through the same custom marshaler
        /// as the hardware id.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        string OptimizationCore_GetCustomLicenseParameter([MarshalAs(UnmanagedType.LPWStr)] string paramName);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        void OptimizationCore_SetBuildVariant([MarshalAs(UnmanagedType.LPWStr)] string variant);

        /// <summary>
        /// This reads back the variant that OptimizationCore_SetBuildVariant sets.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        string OptimizationCore_GetBuildVariant();
    }
}
