using System;
using System.Runtime.InteropServices;
using IntPtr = System.IntPtr;

namespace InteropDotNet
{
    /// <summary>
    /// Platform-neutral contract for loading native libraries. The Windows-style names are reused
    /// for every operating system, and each implementation maps them onto its own loader.
    /// </summary>
    internal interface ILibraryLoaderLogic
    {
        // dynload.h
        #region Windows doubled..

        /// <summary>
        /// The LoadLibrary function loads the specified module into the address space of the calling process. The specified module may cause other modules to be loaded.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>
        /// If the function succeeds, the return value is a handle to the module.
        /// If the function fails, the return value is <see cref="IntPtr.Zero"/>. To get extended error information, call <see cref="Marshal.GetLastWin32Error"/> Method.
        /// </returns>
        IntPtr LoadLibrary(string fileName);

        /// <summary>
        /// The FreeLibrary function decrements the reference count of the loaded dynamic-link library (DLL). When the reference count reaches zero, the module is unmapped from the address space of the calling process and the handle is no longer valid.
        /// </summary>
        /// <param name="libraryHandle"></param>
        /// <returns>
        /// If the function succeeds, the return value is nonzero.
        /// If the function fails, the return value is zero. To get extended error information, call <see cref="Marshal.GetLastWin32Error"/> Method.
        /// </returns>
        bool FreeLibrary(IntPtr libraryHandle);

        /// <summary>
        /// The GetProcAddress function retrieves the address of an exported function or variable from the specified dynamic-link library (DLL).
        /// </summary>
        /// <param name="libraryHandle"></param>
        /// <param name="functionName"></param>
        /// <returns>
        /// The address of the exported function or variable. Otherwise, returns <see cref="IntPtr.Zero"/>. To get extended error information, call <see cref="Marshal.GetLastWin32Error"/> Method.
        /// </returns>
        IntPtr GetProcAddress(IntPtr libraryHandle, string functionName);

        #endregion

        // added
        string FixUpLibraryName(string fileName);
    }

    /// <summary>
    /// Operating systems a loader can be chosen for. Unknown is the fallback when none of the
    /// others match.
    /// </summary>
    enum OperatingSystem
    {
        Windows,
        Unix,
        MacOSX,
        Unknown
    }
}
