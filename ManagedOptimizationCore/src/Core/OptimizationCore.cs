using Synoro.Core.Internal;
using InteropDotNet;


namespace Synoro.Core
{
	public static class OptimizationCore
	{
		/// <summary>
		/// Call this before OptimizationCore.dll is actually loaded in order to prepend a
		/// custom path.
		/// </summary>
		public static void SetLibPath(string path)
		{
			// This only affects loading that happens after the call; once the library is loaded it
			// has no effect until Unload is called.
			GlobalFunctions.SetOptimizationCorePath(path);
		}

		/// <summary>
		/// Unload OptimizationCore.dll.
		/// </summary>
		public static void Unload()
		{
			// After this, calling into the native engine requires the library to be loaded again.
			GlobalFunctions.UnloadOptimizationCore();
		}

		public static void SelectPlatform()
		{
		}

		/// <summary>
		/// Set the name of the build variant to use.
		/// </summary>
		private static void SetBuildVariant(string variant)
		{
			GlobalFunctions.SetBuildVariant(variant);
		}

		/// <summary>
		/// Get the current build variant name.
		/// </summary>
		private static string GetBuildVariant()
		{
			return GlobalFunctions.GetBuildVariant();
		}
	}
}
