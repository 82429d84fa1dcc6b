using System;
using System.Collections.Generic;
using System.IO;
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

    /// <summary>
    /// Loads a native library once per name, from the folder of this assembly (or its platform
    /// subfolder) first and then from the system's search path, with the loader of this
    /// operating system.
    /// </summary>
    public sealed class LibraryLoader
    {
        public static LibraryLoader Instance { get; } = new LibraryLoader(CreateLogic());

        private readonly ILibraryLoaderLogic mLogic;
        private readonly Dictionary<string, IntPtr> mLoaded = new Dictionary<string, IntPtr>();

        private LibraryLoader(ILibraryLoaderLogic logic)
        {
            mLogic = logic;
        }

        public IntPtr LoadLibrary(string fileName, string platformName = null)
        {
            fileName = mLogic.FixUpLibraryName(fileName);
            lock (mLoaded)
            {
                if (mLoaded.TryGetValue(fileName, out IntPtr handle))
                    return handle;

                // CodeBase, not Location: a shadow-copied assembly keeps its native libraries in its original folder.
                string baseDir = Path.GetDirectoryName(new Uri(typeof(LibraryLoader).Assembly.CodeBase).LocalPath);
                foreach (string path in new[] { Path.Combine(baseDir, platformName ?? "", fileName), Path.Combine(baseDir, fileName), fileName })
                {
                    handle = mLogic.LoadLibrary(path);
                    if (handle != IntPtr.Zero)
                        break;
                }
                if (handle == IntPtr.Zero)
                    throw new DllNotFoundException(fileName);
                mLoaded[fileName] = handle;
                return handle;
            }
        }

        public IntPtr GetProcAddress(IntPtr libraryHandle, string functionName)
        {
            return mLogic.GetProcAddress(libraryHandle, functionName);
        }

        public bool FreeLibrary(string fileName)
        {
            fileName = mLogic.FixUpLibraryName(fileName);
            lock (mLoaded)
            {
                if (!mLoaded.TryGetValue(fileName, out IntPtr handle) || !mLogic.FreeLibrary(handle))
                    return false;
                mLoaded.Remove(fileName);
                return true;
            }
        }

        private static ILibraryLoaderLogic CreateLogic()
        {
            switch (GetOperatingSystem())
            {
                case OperatingSystem.Windows:
                    return new WindowsLibraryLoaderLogic();
                case OperatingSystem.MacOSX:
                    return new UnixLibraryLoaderLogic(".dylib", UnixLibraryLoaderLogic.MacDl.dlopen, UnixLibraryLoaderLogic.MacDl.dlclose, UnixLibraryLoaderLogic.MacDl.dlsym);
                default:
                    return new UnixLibraryLoaderLogic(".so", UnixLibraryLoaderLogic.LinuxDl.dlopen, UnixLibraryLoaderLogic.LinuxDl.dlclose, UnixLibraryLoaderLogic.LinuxDl.dlsym);
            }
        }

        private static OperatingSystem GetOperatingSystem()
        {
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.WinCE:
                    return OperatingSystem.Windows;
                case PlatformID.MacOSX:
                    return OperatingSystem.MacOSX;
                case PlatformID.Unix:
                    return Directory.Exists("/System/Library/Frameworks") ? OperatingSystem.MacOSX : OperatingSystem.Unix;
                default:
                    return OperatingSystem.Unknown;
            }
        }
    }

    internal class WindowsLibraryLoaderLogic : ILibraryLoaderLogic
    {
        [DllImport("kernel32", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr WindowsLoadLibrary(string fileName);

        [DllImport("kernel32", EntryPoint = "FreeLibrary", SetLastError = true)]
        private static extern bool WindowsFreeLibrary(IntPtr libraryHandle);

        [DllImport("kernel32", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern IntPtr WindowsGetProcAddress(IntPtr libraryHandle, string functionName);

        public IntPtr LoadLibrary(string fileName) => WindowsLoadLibrary(fileName);

        public bool FreeLibrary(IntPtr libraryHandle) => WindowsFreeLibrary(libraryHandle);

        public IntPtr GetProcAddress(IntPtr libraryHandle, string functionName) => WindowsGetProcAddress(libraryHandle, functionName);

        public string FixUpLibraryName(string fileName)
        {
            return fileName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? fileName : fileName + ".dll";
        }
    }

    internal class UnixLibraryLoaderLogic : ILibraryLoaderLogic
    {
        private const int RTLD_NOW = 2;
        private readonly string mSuffix;
        private readonly Func<string, int, IntPtr> mDlopen;
        private readonly Func<IntPtr, int> mDlclose;
        private readonly Func<IntPtr, string, IntPtr> mDlsym;

        public UnixLibraryLoaderLogic(string suffix, Func<string, int, IntPtr> dlopen, Func<IntPtr, int> dlclose, Func<IntPtr, string, IntPtr> dlsym)
        {
            mSuffix = suffix;
            mDlopen = dlopen;
            mDlclose = dlclose;
            mDlsym = dlsym;
        }

        public IntPtr LoadLibrary(string fileName) => mDlopen(fileName, RTLD_NOW);

        public bool FreeLibrary(IntPtr libraryHandle) => mDlclose(libraryHandle) == 0;

        public IntPtr GetProcAddress(IntPtr libraryHandle, string functionName) => mDlsym(libraryHandle, functionName);

        public string FixUpLibraryName(string fileName)
        {
            if (fileName.EndsWith(mSuffix) || fileName.Contains(mSuffix + "."))
                return fileName;
            string name = Path.GetFileName(fileName);
            return Path.Combine(Path.GetDirectoryName(fileName), (name.StartsWith("lib") ? "" : "lib") + name + mSuffix);
        }

        internal static class LinuxDl
        {
            [DllImport("libdl.so.2")] public static extern IntPtr dlopen(string fileName, int flags);
            [DllImport("libdl.so.2")] public static extern int dlclose(IntPtr handle);
            [DllImport("libdl.so.2")] public static extern IntPtr dlsym(IntPtr handle, string symbol);
        }

        internal static class MacDl
        {
            [DllImport("libdl.dylib")] public static extern IntPtr dlopen(string fileName, int flags);
            [DllImport("libdl.dylib")] public static extern int dlclose(IntPtr handle);
            [DllImport("libdl.dylib")] public static extern IntPtr dlsym(IntPtr handle, string symbol);
        }
    }

    /// <summary>
    /// Names the native library and calling convention of an interface method; the
    /// *MethodsImplementation classes bind the methods through <see cref="LibraryLoader"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeDllImportAttribute : Attribute
    {
        public RuntimeDllImportAttribute(string libraryName)
        {
            LibraryName = libraryName;
        }

        public string LibraryName { get; }
        public CallingConvention CallingConvention { get; set; } = CallingConvention.Winapi;
        public CharSet CharSet { get; set; } = CharSet.Ansi;
    }
}
