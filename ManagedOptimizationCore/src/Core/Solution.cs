/*
 * Base class for solutions of an optimisation problem, each paired with a native solution object.
 * Every constructor runs Initialize, which pins the managed object with a GCHandle, creates the
 * native object from that handle and registers managed methods as native callbacks. Through these
 * callbacks native code asks for the value, a per-objective value, invalidity, hash, copy,
 * equality, change handling, text form and serialized bytes, and frees unmanaged memory.
 * Serialization uses BinaryFormatter and leaves out the input data, which is restored from the
 * StreamingContext. After deserialization a fresh handle and native object are built. The native
 * destroy callback runs Release and then frees the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using Synoro.Core.Internal;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using static Synoro.Core.Internal.CallbackDelegates;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace Synoro.Core
{
    [Serializable]
    public abstract class Solution<InputDataType> where InputDataType : InputData
    {
        /// <summary>
        /// access to native solution methods
        /// </summary>
        private static ISolutionMethods mSolutionMethods = new SolutionMethodsImplementation(InteropDotNet.LibraryLoader.Instance);
        
        /// <summary>
        /// native solution pointer
        /// </summary>
        private IntPtr mNativeSolution;

        /// <summary>
        /// handle for self
        /// </summary>
        private GCHandle mHandle;

        /// <summary>
        /// callback for releasing
        /// </summary>
        private DGVoid mDestroyCallback;

        /// <summary>
        /// Each callback field keeps its delegate reachable for the object's lifetime. Native code
        /// holds only a function pointer, so a delegate created inline and then dropped could be
        /// collected while native code still calls it.
        /// </summary>
        private DGRetDouble mGetValueCallback;

        private DGGetValueObjective mGetValueObjectiveCallback;

        private DGRetDouble mGetInvalidityCallback;

        private DGRetUInt mComputeHashValueCallback;
        
        private DGCopySolution mCopySolutionCallback;
        
        private DGEqualsSolution mEqualsSolutionCallback;

        private DGHandleChangeObject mHandleChangeCallback;

        private DGToString mToStringCallback;

        private DGSerialize mSerializeSolutionCallback;

        /// <summary>
        /// in managed memory input data
        /// </summary>
        [NonSerialized]
        private InputDataType mInputData;

        /// <summary>
        /// Serialized bytes
        /// </summary>
        private byte[] mSerialized;

        /// <summary>
        /// Registered so that native code can return unmanaged buffers allocated here, such as the
        /// text from ToStringInternal, to be released with FreeHGlobal.
        /// </summary>
        private DGFreeMemory mFreeMemoryCallback;

        /// <summary>
        /// Default constructor
        /// </summary>
        protected Solution()
        {
            // Both other constructors chain to this one through this(), so every instance gets its
            // handle and native object before any subclass constructor body runs.
            Initialize();
        }

        /// <summary>
        /// Constructs with input data
        /// </summary>
        /// <param name="input">the input data</param>
        protected Solution(InputDataType input) : this()
        {
            // The input is stored after Initialize, so native callbacks registered there could run
            // while mInputData is still null.
            mInputData = input;
        }
        
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="s">the solution from which a copy will be made</param>
        protected Solution(Solution<InputDataType> s) : this()
        {
            // The copy shares the same input data reference as s; the input is not duplicated.
            mInputData = s.mInputData;
        }

        /// <summary>
        /// Initiallizes native object and registers all native callbacks
        /// </summary>
        private void Initialize()
        {
            // A normal GCHandle roots this object, so it stays alive even without managed
            // references, until FreeHandle frees it on native destroy.
            mHandle = GCHandle.Alloc(this);

            // create native objects            
            mNativeSolution = mSolutionMethods.Solution_Create(mHandle);

            // register callbacks            
            RegisterCallbacks();
        }

        /// <summary>
        /// Registers all callbacks with the native library
        /// </summary>
        private void RegisterCallbacks()
        {
            // Destroy is registered first. The other registrations only tie a managed method to
            // the native object, and their order does not affect the results here.
            mDestroyCallback = FreeHandle;
            mSolutionMethods.Solution_SetDestroyCallback(mNativeSolution, mDestroyCallback);

            mGetValueCallback = GetValueInternal;
            mSolutionMethods.Solution_SetGetValueCallback(mNativeSolution, mGetValueCallback);

            mGetValueObjectiveCallback = GetValueObjectiveInternal;
            mSolutionMethods.Solution_SetGetValueObjectiveCallback(mNativeSolution, mGetValueObjectiveCallback);

            mGetInvalidityCallback = GetInvalidityInternal;
            mSolutionMethods.Solution_SetGetInvalidityCallback(mNativeSolution, mGetInvalidityCallback);

            mComputeHashValueCallback = ComputeHashValue;
            mSolutionMethods.Solution_SetComputeHashValueCallback(mNativeSolution, mComputeHashValueCallback);

            mCopySolutionCallback = CopyInternal;
            mSolutionMethods.Solution_SetCopyInternalCallback(mNativeSolution, mCopySolutionCallback);

            mEqualsSolutionCallback = EqualsInternal;
            mSolutionMethods.Solution_SetEqualsInternalCallback(mNativeSolution, mEqualsSolutionCallback);

            mHandleChangeCallback = HandleChangeInternal;
            mSolutionMethods.Solution_SetHandleChangeInternalCallback(mNativeSolution, mHandleChangeCallback);

            mToStringCallback = ToStringInternal;
            mSolutionMethods.Solution_SetToStringCallback(mNativeSolution, mToStringCallback);

            mFreeMemoryCallback = FreeMemoryInternal;
            mSolutionMethods.Solution_SetFreeMemoryCallback(mNativeSolution, mFreeMemoryCallback);

            mSerializeSolutionCallback = GetSerializedBytes;
            mSolutionMethods.Solution_SetGetSerializedBytesCallback(mNativeSolution, mSerializeSolutionCallback);
        }
        
        /// <summary>
        /// A zero pointer is ignored, so native code may pass an empty result back without harm.
        /// </summary>
        private void FreeMemoryInternal(IntPtr p)
        {
            if (p != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(p);
            }
        }

        /// <summary>
        /// Release runs first so subclass cleanup still sees a live handle. After mHandle.Free the
        /// handle must not be converted or freed again.
        /// </summary>
        private void FreeHandle()
        {
            Release();
            mHandle.Free();
        }

        /// <summary>
        /// Provides native solution pointer
        /// </summary>
        /// <returns>native solution pointer</returns>
        internal IntPtr GetNativeSolution()
        {
            return mNativeSolution;
        }
        
        private double GetValueInternal()
        {
            return Value;    
        }

        /// <summary>
        /// Forwards to the virtual GetValue, whose default ignores the index and returns Value.
        /// </summary>
        private double GetValueObjectiveInternal(int objectiveIdx)
        {
            return GetValue(objectiveIdx);
        }
        
        /// <summary>
        /// Get invalidity for managed object
        /// </summary>
        private double GetInvalidityInternal()
        {
            return Invalidity;
        }

        /// <summary>
        /// Returns the length in UTF-16 characters, not bytes. StringToHGlobalUni also writes a
        /// terminating null character, so for "Value: 3" the result is 8 while the buffer holds 18
        /// bytes. The buffer is unmanaged and must be freed with FreeHGlobal, which
        /// FreeMemoryInternal does.
        /// </summary>
        private int ToStringInternal(out IntPtr text)
        {
            string res = ToString();
            text = Marshal.StringToHGlobalUni(res);
            return res.Length;
        }

        public abstract double Value { get; }

        public virtual double GetValue(int n)
        {
            return Value;
        }

        public abstract double Invalidity { get; }

        public abstract uint ComputeHashValue();

        public abstract Solution<InputDataType> Copy();

        /// <summary>
        /// Any exception yields false instead of propagating, and the stream may already hold
        /// partial output.
        /// </summary>
        public virtual bool Serialize(Stream stream)
        {
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // Serializes the whole object graph, including fields of derived classes.
                // mInputData is skipped because it is marked NonSerialized.
                formatter.Serialize(stream, this);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method is called when the object is descrialized
        /// at this point we need to set the input data by using the given context
        /// </summary>
        /// <param name="context">The StreamingContext</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // The input comes from the Context object given to the formatter's StreamingContext.
            // If it is null or of another type, Input stays at its default of null.
            InputDataType inputData = context.Context as InputDataType;

            if (inputData != null)
            {
                Input = inputData;
            }
        }

        /// <summary>
        /// Uses a two-call protocol. With dest zero, the solution is serialized into mSerialized
        /// and the byte count is returned, for example 120. Native code then calls again with a
        /// buffer of at least 120 bytes, which receives the copied bytes, after which mSerialized
        /// is cleared. If Serialize fails the count is 0, and a caught exception also returns 0
        /// with e set to a ManagedException handle.
        /// </summary>
        private int GetSerializedBytes(IntPtr dest, out IntPtr e)
        {
            e = IntPtr.Zero;
            int result = 0;

            try
            {
                if (dest == IntPtr.Zero)
                {
                    MemoryStream ms = new MemoryStream();
                    if (Serialize(ms))
                    {
                        // keep it as long as serizliation is not copied into native space
                        mSerialized = ms.ToArray();
                        result = mSerialized.Length;
                    }
                }
                else
                {
                    Marshal.Copy(mSerialized, 0, dest, mSerialized.Length);
                    result = mSerialized.Length;
                    mSerialized = null;
                }
            }
            catch (Exception ex)
            {
                ManagedException me = new ManagedException { InnerException = ex };
                e = me.Handle;
            }

            return result;
        }

        /// <summary>
        /// Returns the native pointer of the new copy. The copy's own constructor has already
        /// created its native object and handle.
        /// </summary>
        private IntPtr CopyInternal()
        {
            return Copy().mNativeSolution;
        }

        /// <summary>
        /// s is a GCHandle pointer to another managed solution, not a native solution pointer. The
        /// cast throws if its target is not a Solution of the same input type.
        /// </summary>
        private bool EqualsInternal(IntPtr s)
        {
            GCHandle handle = GCHandle.FromIntPtr(s);

            Solution<InputDataType> sol = (Solution<InputDataType>)handle.Target;
            return Equals(sol);
        }

        public bool IsValid()
        {
            // Exact comparison: only an invalidity of precisely 0.0 counts as valid.
            return Invalidity == 0;
        }

        /// <summary>
        /// Illegality is stored on the native object and is separate from Invalidity.
        /// </summary>
        public bool IsIllegal()
        {
            return mSolutionMethods.Solution_IsIllegal(mNativeSolution);
        }

        public void MarkIllegal()
        {
            mSolutionMethods.Solution_MarkIllegal(mNativeSolution);
        }

        public abstract bool Equals(Solution<InputDataType> s);

        /// <summary>
        /// A valid solution shows the absolute value, so a Value of -12.5 gives "Value: 12.5". An
        /// invalid one shows invalidity instead, for example "Invalidity: 3". The invariant culture
        /// makes the decimal separator always '.'.
        /// </summary>
        public override string ToString()
        {
            double invalidity = Invalidity;
            if (invalidity == 0)
            {
                double val = Value;
                if (val < 0)
                {
                    val = -val;
                }
                return "Value: " + val.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return "Invalidity: " + invalidity.ToString(CultureInfo.InvariantCulture);
            }
        }

        public virtual void HandleChange(ChangeObject co)
        {
        }

        /// <summary>
        /// co is a GCHandle pointer to a managed ChangeObject, which is turned back into the object
        /// before the virtual hook runs.
        /// </summary>
        private void HandleChangeInternal(IntPtr co)
        {
            GCHandle handle = GCHandle.FromIntPtr(co);
            ChangeObject changeObject = (ChangeObject) handle.Target;
            HandleChange(changeObject);
        }

        /// <summary>
        /// The deserialized handle and native pointer belong to another object's lifetime, so
        /// Initialize replaces them with a new handle and native object. This runs after
        /// OnDeserializing has set Input.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext ctx)
        {
            Initialize();
        }

        /// <summary>
        /// Called from FreeHandle when native code destroys its object, before the handle is freed.
        /// </summary>
        public virtual void Release()
        {
        }

        /// <summary>
        /// The setter is private; outside the constructors, only OnDeserializing assigns input
        /// data.
        /// </summary>
        public InputDataType Input
        {
            get
            {
                return mInputData;
            }
            private set
            {
                mInputData = value;
            }
        }
    }
}
