/*
 * Exposes static wrappers over one shared instance of the native core-method interface, created
 * with InteropDotNet's LibraryLoader the first time the class is used. Each wrapper forwards its
 * arguments unchanged and returns the native result, and no wrapper caches anything.
 * GetBuildVariant is the only call that takes a lock, and it uses the shared instance as its lock
 * object.
 */
using Synoro.Core;

namespace Synoro.Core.Internal
{
    internal sealed class GlobalFunctions
    {
        /// <summary>
        /// The static field initializer builds this instance before the class is first used. If
        /// construction throws, the class fails type initialization, and every later call to any
        /// wrapper throws TypeInitializationException.
        /// </summary>
        private static IOptimizationCoreMethods mOptimizationCoreNative = new OptimizationCoreMethodsImplementation(InteropDotNet.LibraryLoader.Instance);

        public static void SetOptimizationCorePath(string path)
        {
            mOptimizationCoreNative.OptimizationCore_SetOptimizationCorePath(path);
        }

        public static void UnloadOptimizationCore()
        {
            mOptimizationCoreNative.OptimizationCore_UnloadOptimizationCore();
        }

        public static LicenseStatus GetLicenseStatus()
        {
            return mOptimizationCoreNative.OptimizationCore_GetLicenseStatus();
        }

        public static FeatureStatus GetDeveloperFeatureStatus(DeveloperFeature feature)
        {
            return mOptimizationCoreNative.OptimizationCore_GetDeveloperFeatureStatus(feature);
        }

        public static FeatureStatus GetProductionFeatureStatus(ProductionFeature feature)
        {
            return mOptimizationCoreNative.OptimizationCore_GetProductionFeatureStatus(feature);
        }

        public static int GetMaxNrLicensedThreads()
        {
            return mOptimizationCoreNative.OptimizationCore_GetMaxNrLicensedThreads();
        }

        public static LicenseStatus LoadProductionLicense(string productId, string fileName, string moduleName,
                                                          bool forceProductionLicense)
        {
            return mOptimizationCoreNative.OptimizationCore_LoadProductionLicense(productId, fileName, moduleName,
                                                                                  forceProductionLicense);
        }

        internal static LicenseStatus SetProductionLicense(string productId, byte[] licenseData, string moduleName,
                                                           bool forceProductionLicense)
        {
            // The byte count comes from licenseData.Length, so the native side gets the length
            // without a separate argument. A null array throws NullReferenceException here, before
            // any native call.
            return mOptimizationCoreNative.OptimizationCore_SetProductionLicense(productId, licenseData,
                                                                                 licenseData.Length, moduleName,
                                                                                 forceProductionLicense);
        }

        public static string GetHardwareId()
        {
            return mOptimizationCoreNative.OptimizationCore_GetHardwareId();
        }

        public static bool GetExpirationDate(out int year, out int month, out int day)
        {
            return mOptimizationCoreNative.OptimizationCore_GetExpirationDate(out year, out month, out day);
        }

        public static bool GetCustomLicenseFlag(int flag)
        {
            return mOptimizationCoreNative.OptimizationCore_GetCustomLicenseFlag(flag);
        }

        public static string GetCustomLicenseParameter(string paramName)
        {
            return mOptimizationCoreNative.OptimizationCore_GetCustomLicenseParameter(paramName);
        }

        internal static void SetBuildVariant(string variant)
        {
            mOptimizationCoreNative.OptimizationCore_SetBuildVariant(variant);
        }

        internal static string GetBuildVariant()
        {
            // Because the lock is taken on the shared instance, two GetBuildVariant calls never
            // run at the same time.
            lock (mOptimizationCoreNative)
            {
                return mOptimizationCoreNative.OptimizationCore_GetBuildVariant();
            }
        }
    }
}
