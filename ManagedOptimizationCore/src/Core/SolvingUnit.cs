/*
 * Base class for solving units that the native core calls to work on solutions. The constructor
 * settles the name, pins the object with a GCHandle, creates the native unit with that handle,
 * name and parallelization type, and registers callbacks for destroy, the two determinism queries,
 * stop, copy, work and change handling. Each callback delegate is kept in a field so it stays
 * reachable. Native code passes a handle to a managed solution into WorkInternal; exceptions from
 * Work are either counted natively or returned as ManagedException handles, depending on
 * IgnoreExceptions. The statistics properties read their counters from the native unit on every
 * access.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Synoro.Core.Internal;
using InteropDotNet;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using static Synoro.Core.Internal.CallbackDelegates;

namespace Synoro.Core
{
    /// <summary>
    /// Base class for all solving units
    /// </summary>
    /// <typeparam name="SolutionType">the type of the solutions</typeparam>
    public abstract class SolvingUnit<SolutionType, InputDataType> where SolutionType : Solution<InputDataType> where InputDataType : InputData
    {
        /// <summary>
        /// Access to native functions on all platforms
        /// </summary>
        private static ISolvingUnitMethods mSolvingUnitMethods = new SolvingUnitMethodsImplementation(LibraryLoader.Instance); 

        /// <summary>
        /// pointer to native solving unit
        /// </summary>
        private IntPtr mNativeSolvingUnit;

        /// <summary>
        /// handle to self
        /// </summary>
        private GCHandle mHandle;

        /// <summary>
        /// callback for release of native handle
        /// </summary>
        private DGVoid mDestroyCallback;

        /// <summary>
        /// callback for IsDeterministic method
        /// </summary>
        private DGRetBool mIsDeterministicCallback;

        /// <summary>
        /// callback for IsDeterministicallyRejecting method
        /// </summary>
        private DGRetBool mIsDeterministicallyRejectingCallback;

        /// <summary>
        /// callback for Stop operation
        /// </summary>
        private DGVoid mStopCallback;

        /// <summary>
        /// callback for copy operation
        /// </summary>
        private DGCopySolvingUnit mCopyInternalCallback;

        /// <summary>
        /// callback for Work operation
        /// </summary>
        private DGSolvingUnitWork mWorkInternalCallback;

        /// <summary>
        /// callback for handle change object
        /// </summary>
        private DGHandleChangeObject mHandleChangeCallback;

        /// <summary>
        /// name of instance
        /// </summary>
        private string mName;

        /// <summary>
        /// Handed to native code at creation. The ParallelizationType property reads the native
        /// value, not this field.
        /// </summary>
        private ParallelizationType mParType;
    
        /// <summary>
        /// variable for signaling whether the solving unit is stopped
        /// </summary>
        private bool mStopped;

        /// <summary>
        /// Chooses between the two exception paths in WorkInternal.
        /// </summary>
        private bool mIgnoreExceptions;       

        /// <summary>
        /// The result goes back to native code unchanged through WorkInternal. Native code also
        /// receives false when Work throws.
        /// </summary>
        public abstract bool Work (SolutionType s);

        /// <summary>
        /// Called by native code on destroy. Unlike Solution, no Release hook runs before the
        /// handle is freed.
        /// </summary>
        private void FreeHandle()
        {
            mHandle.Free();
        }

        protected SolvingUnit(string name, ParallelizationType parType)
        {
            // A null name falls back to the class name, so mName is non-null from here on.
            mName = name ?? GetType().Name;
            mParType = parType;

            // The handle must exist before SolvingUnit_Create because it is passed to the native
            // unit.
            mHandle = GCHandle.Alloc(this);
            mNativeSolvingUnit = mSolvingUnitMethods.SolvingUnit_Create(mHandle, mName ?? "", mParType);

            RegisterCallbacks();

            // Units start active; only Inactivate sets this to false.
            Active = true;
        }

        private void RegisterCallbacks()
        {
            mDestroyCallback = FreeHandle;
            mSolvingUnitMethods.SolvingUnit_SetDestroyCallback(mNativeSolvingUnit, mDestroyCallback);

            mIsDeterministicCallback = IsDeterministic;
            mSolvingUnitMethods.SolvingUnit_SetIsDeterministicCallback(mNativeSolvingUnit, mIsDeterministicCallback);

            mIsDeterministicallyRejectingCallback = IsDeterministicallyRejecting;
            mSolvingUnitMethods.SolvingUnit_SetIsDeterministicallyRejectingCallback(mNativeSolvingUnit, mIsDeterministicallyRejectingCallback);

            mStopCallback = Stop;
            mSolvingUnitMethods.SolvingUnit_SetStopCallback(mNativeSolvingUnit, mStopCallback);

            mCopyInternalCallback = CopyInternal;
            mSolvingUnitMethods.SolvingUnit_SetCopyInternalCallback(mNativeSolvingUnit, mCopyInternalCallback);

            mWorkInternalCallback = WorkInternal;
            mSolvingUnitMethods.SolvingUnit_SetWorkInternalCallback(mNativeSolvingUnit, mWorkInternalCallback);

            mHandleChangeCallback = HandleChangeInternal;
            mSolvingUnitMethods.SolvingUnit_SetHandleChangeInternalCallback(mNativeSolvingUnit, mHandleChangeCallback);
        }

        internal IntPtr GetNativeSolvingUnit()
        {
            return mNativeSolvingUnit;
        }

        /// <summary>
        /// Passes a null name, so the unit is named after its runtime class.
        /// </summary>
        protected SolvingUnit(ParallelizationType parType) : this(null, parType)
        {
        }

        /// <summary>
        /// Provides name of instance as determined in constructor, or
        /// calls CreateName to compute the name if not explicitly given from ancestor
        /// </summary>
        public string Name
        {
            get
            {
                if (mName == null)
                {
                    mName = CreateName();
                }

                return mName;
            }
        }

        /// <summary>
        /// Get name of the current class
        /// </summary>
        public string GetClassName()
        {
            return GetType().Name;
        }

        /// <summary>
        /// sol is a GCHandle pointer to a managed solution, turned back into the object before Work
        /// runs. The error pointer e starts at zero and stays zero on both paths unless an
        /// exception is wrapped below.
        /// </summary>
        private bool WorkInternal(IntPtr sol, out IntPtr e)
        {
            GCHandle handle = GCHandle.FromIntPtr(sol);
            SolutionType solution = (SolutionType) handle.Target;
            e = IntPtr.Zero;
            // In this mode an exception never reaches native code. The native exception counter is
            // incremented, NrExceptions reports it, and the result is false with e still zero.
            if (IgnoreExceptions)
            {
                bool result;
                try
                {
                    result = Work(solution);
                }
                catch (Exception)
                {
                    // prevent setting exception
                    mSolvingUnitMethods.SolvingUnit_IncNrExceptions(mNativeSolvingUnit);
                    result = false;
                }
                return result;
            }

            // With IgnoreExceptions off, exceptions from Work are wrapped into e and passed to
            // native code instead.
            try
            {
                return Work(solution);
            }
            catch (Exception ex)
            {
                // The exception is wrapped so native code receives its handle in e, and the result
                // is false.
                ManagedException me = new ManagedException { InnerException = ex };
                e = me.Handle;
                return false;
            }
        }

        public bool IgnoreExceptions
        {
            get
            {
                return mIgnoreExceptions;
            }
            set
            {
                mIgnoreExceptions = value;
            }
        }

        /// <summary>
        /// Only sets a flag. Nothing here interrupts a running Work, and the flag is read only
        /// through IsStopped.
        /// </summary>
        private void Stop()
        {
            mStopped = true;
        }

        public bool IsStopped()
        {
            return mStopped;
        }

        /// <summary>
        /// A null Copy result is turned into an exception with an explanatory message. Like any
        /// other failure, it returns IntPtr.Zero with e holding a ManagedException handle. On
        /// success the copy inherits IgnoreExceptions, and the copy's native pointer is returned.
        /// </summary>
        private IntPtr CopyInternal(out IntPtr e)
        {
            e = IntPtr.Zero;

            try
            {
                // try to create a copy and check for errors
                SolvingUnit<SolutionType, InputDataType> copy = Copy();
                if (copy == null)
                {
                    throw new Exception("Solving unit class " + GetType().Name + " uses parallelization type Multiple but does not implement Copy method");
                }

                copy.IgnoreExceptions = IgnoreExceptions;
                return copy.mNativeSolvingUnit;
            }
            catch (Exception ex)
            {
                ManagedException me = new ManagedException { InnerException = ex };
                e = me.Handle;
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The default clones only when the unit implements ICloneable, and otherwise returns null,
        /// which CopyInternal reports as an error. CopyInternal returns the clone's
        /// mNativeSolvingUnit, so the clone needs a native unit of its own, and only the
        /// constructors create one.
        /// </summary>
        public virtual SolvingUnit<SolutionType, InputDataType> Copy()
        {
            return this as ICloneable == null ? null : (SolvingUnit<SolutionType, InputDataType>) ((ICloneable) this).Clone();
        }

        public virtual bool IsDeterministic()
        {
            return false;
        }

        public virtual bool IsDeterministicallyRejecting()
        {
            return false;
        }

        /// <summary>
        /// The native unit is inactivated first, and then the managed flag is updated to match.
        /// </summary>
        public void Inactivate()
        {
            mSolvingUnitMethods.SolvingUnit_Inactivate(mNativeSolvingUnit);
            Active = false;
        }

        /// <summary>
        /// Active is a managed mirror of the state, set only by the constructor and Inactivate.
        /// </summary>
        public bool Active { get; private set; }

        /// <summary>
        /// This getter and the statistics getters below each make a native call on every read.
        /// Nothing is cached, so two reads can differ while the unit is running.
        /// </summary>
        public double AvgRuntime
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetAvgRuntime(mNativeSolvingUnit);                    
            }
        }

        public double RuntimePercentage
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetRuntimePercentage(mNativeSolvingUnit);
            }
        }

        public double Score
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetScore(mNativeSolvingUnit);
            }
        }
           
        public long NrCallsTotal
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrCallsTotal(mNativeSolvingUnit);
            }
        }
            
        public long NrImprovements
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrImprovements(mNativeSolvingUnit);
            }
        }
            
        public long NrDeteriorations
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrDeteriorations(mNativeSolvingUnit);
            }
        }
            
        public long NrEquality
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrEquality(mNativeSolvingUnit);
            }
        }
            
        public long NrValidToInvalid
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrValidToInvalid(mNativeSolvingUnit);
            }
        }
            
        public long NrInvalidToValid
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrInvalidToValid(mNativeSolvingUnit);
            }
        }
          
        public double SumImprovement
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetSumImprovement(mNativeSolvingUnit);
            }
        }
            
        public double SumDeterioration
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetSumDeterioration(mNativeSolvingUnit);
            }
        }
            
        public long NrBestFound
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrBestFound(mNativeSolvingUnit);
            }
        }
            
        public long NrWorstFound
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrWorstFound(mNativeSolvingUnit);
            }
        }
         
        public long NrRejections
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrRejections(mNativeSolvingUnit);
            }
        }
              
        public long NrExisting
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrExisting(mNativeSolvingUnit);
            }
        }
           
        public long NrTooBad
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrTooBad(mNativeSolvingUnit);
            }
        }
            
        public long NrIllegal
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrIllegal(mNativeSolvingUnit);
            }
        }

        /// <summary>
        /// Provides number of exceptions raised by solving unit
        /// </summary>
        public long NrExceptions
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetNrExceptions(mNativeSolvingUnit);
            }
        }

        /// <summary>
        /// The default ignores change objects; subclasses override it to react to them.
        /// </summary>
        public virtual void HandleChange(ChangeObject co)
        {

        }

        /// <summary>
        /// co is a GCHandle pointer to a managed ChangeObject, resolved the same way as in
        /// Solution.
        /// </summary>
        private void HandleChangeInternal(IntPtr co)
        {
            GCHandle handle = GCHandle.FromIntPtr(co);
            ChangeObject changeObject = (ChangeObject)handle.Target;
            HandleChange(changeObject);
        }

        /// <summary>
        /// Being static, this cannot be overridden, only hidden. Which version runs depends on the
        /// type named at the call, and the default accepts every input.
        /// </summary>
        public static bool IsRelevant(InputDataType input)
        {
            return true;
        }

        protected virtual string CreateName()
        {
            return GetType().Name;
        }

        /// <summary>
        /// Returns a new empty list on each call, so the base class contributes no parameterized
        /// units.
        /// </summary>
        public static List<SolvingUnit<SolutionType, InputDataType>> CreateParameterized(InputDataType input)
        {
            return new List<SolvingUnit<SolutionType, InputDataType>>();
        }

        /// <summary>
        /// Reads the native unit's value rather than mParType.
        /// </summary>
        public ParallelizationType ParallelizationType
        {
            get
            {
                return mSolvingUnitMethods.SolvingUnit_GetParallelizationType(mNativeSolvingUnit);
            }
        }
    }
}
