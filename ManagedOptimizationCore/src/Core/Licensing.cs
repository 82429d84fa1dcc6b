using Synoro.Core.Internal;

namespace Synoro.Core
{
	/// <summary>
	/// Global functions to retrieve license information
	/// </summary>
	public static class Licensing
	{
		/// <summary>
		/// The general license status.
		/// </summary>
		public static LicenseStatus GetLicenseStatus()
		{
			// Every member of this class forwards directly to the native engine through
			// GlobalFunctions.
			return GlobalFunctions.GetLicenseStatus();
		}

		/// <summary>
		/// Information on the selected development feature.
		/// </summary>
		public static FeatureStatus GetDeveloperFeatureStatus(DeveloperFeature feature)
		{
			return GlobalFunctions.GetDeveloperFeatureStatus(feature);
		}

		/// <summary>
		/// Information about the selected production feature.
		/// </summary>
		public static FeatureStatus GetProductionFeatureStatus(ProductionFeature feature)
		{
			return GlobalFunctions.GetProductionFeatureStatus(feature);
		}

		/// <summary>
		/// Get the state of the specified flag for a custom license.
		/// </summary>
		public static bool GetCustomLicenseFlag(int flag)
		{
			return GlobalFunctions.GetCustomLicenseFlag(flag);
		}

		/// <summary>
		/// The maximum number of CPU threads to use.
		/// </summary>
		public static int GetMaxNrLicensedThreads()
		{
			return GlobalFunctions.GetMaxNrLicensedThreads();
		}

		/// <summary>
		/// Load the specified production license file and return some info.
		/// </summary>
		public static LicenseStatus LoadProductionLicense(string productId, string fileName, string moduleName, bool forceProductionLicense)
		{
			return GlobalFunctions.LoadProductionLicense(productId, fileName, moduleName, forceProductionLicense);
		}

		/// <summary>
		/// Load the specified production license from a byte buffer.
		/// </summary>
		public static LicenseStatus SetProductionLicense(string productId, byte[] licenseData, string moduleName, bool forceProductionLicense)
		{
			return GlobalFunctions.SetProductionLicense(productId, licenseData, moduleName, forceProductionLicense);
		}

		/// <summary>
		/// Unique ID of the hardware.
		/// </summary>
		public static string GetHardwareId()
		{
			return GlobalFunctions.GetHardwareId();
		}

		/// <summary>
		/// Return the expiration date of the license.
		/// </summary>
		public static bool GetExpirationDate(out int year, out int month, out int day)
		{
			return GlobalFunctions.GetExpirationDate(out year, out month, out day);
		}

		/// <summary>
		/// Get the value of the specified parameter for a custom license.
		/// </summary>
		public static string GetCustomLicenseParameter(string paramName)
		{
			return GlobalFunctions.GetCustomLicenseParameter(paramName);
		}
	}
}
