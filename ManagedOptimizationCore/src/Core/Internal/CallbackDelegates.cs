/*
 * Declares the delegate types that managed methods are wrapped in before they are passed to the
 * native library as callbacks. Pointers are typed nint, the native-sized integer that is
 * interchangeable with the IntPtr used in the interop interfaces. Strings marked LPWStr arrive as
 * UTF-16 text. Delegates that pair a result with an out nint return their main value and report a
 * second pointer through the out parameter.
 */
using System.Runtime.InteropServices;

namespace Synoro.Core.Internal
{
    public class CallbackDelegates
    {
        // Return void objects:
        public delegate void DGVoid();
        public delegate void DGPar1Int(int p1);
        public delegate void DGPar1String([MarshalAs(UnmanagedType.LPWStr)] string s);

        // Return objects:
        public delegate nint DGRetPointer();
        public delegate double DGRetDouble();
        public delegate bool DGRetBool();
        public delegate uint DGRetUInt();
        public delegate int DGToString(out nint s);

        // Return a pair: object, exception:
        public delegate bool DGSolvingUnitWork(nint s, out nint e);
        public delegate int DGSerialize(nint dest, out nint e);

        // Miscellaneous:
        public delegate int DGCreateSolvingUnits(int c, nint items, bool ignoreExceptions);
        public delegate void DGOnSecondPassed(double time);
        public delegate void DGOnBestSolutionFound(double time, nint solution, nint su);
        public delegate void DGOnBestSolutionObjectiveFound(double time, nint solution, int objectiveIdx, nint su);
        public delegate void DGOnMultiObjectiveBestSolutionFound(double time, nint solution, int objectiveIdx, nint su);
        public delegate void DGMergeChangeObject(nint co);
        public delegate void DGHandleChangeObject(nint co);
        /// <summary>
        /// The TerminationReason parameter crosses as the enum's underlying int, so its numbering
        /// must agree with native code.
        /// </summary>
        public delegate void DGPrintTerminationReason(TerminationReason reason);
        public delegate void DGOnSolutionWrite(double time, nint solution, int objectiveIdx);
        public delegate double DGGetValueObjective(int objectiveIdx);
        public delegate void DGFreeMemory(nint p);
        public delegate nint DGDeserializeData(nint data, int size);
        public delegate bool DGEqualsSolution(nint s);
        public delegate nint DGCopySolution();
        public delegate nint DGCopySolvingUnit(out nint e);
        /// <summary>
        /// The five parameter setters differ only in the value type; name is always UTF-16 text.
        /// </summary>
        public delegate void DGSetIntParameter([MarshalAs(UnmanagedType.LPWStr)] string name, int value);
        public delegate void DGSetInt64Parameter([MarshalAs(UnmanagedType.LPWStr)] string name, long value);
        public delegate void DGSetStringParameter([MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string value);
        public delegate void DGSetDoubleParameter([MarshalAs(UnmanagedType.LPWStr)] string name, double value);
        public delegate void DGSetBoolParameter([MarshalAs(UnmanagedType.LPWStr)] string name, bool value);
    }

} // namespace Synoro.Core.Internal
