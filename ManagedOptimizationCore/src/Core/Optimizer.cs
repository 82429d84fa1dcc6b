using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Synoro.Core.Internal;

namespace Synoro.Core
{
	public abstract class Optimizer<SolutionType, InputDataType> : IDisposable where SolutionType:Solution<InputDataType> where InputDataType:InputData
	{
		private static IOptimizerMethods mOptimizerMethods = new OptimizerMethodsImplementation(InteropDotNet.LibraryLoader.Instance);

		/// <summary>
		/// Constructor of the Optimizer class.
		/// This method can be overriden by implementing classes. If done so, the base constructor has to be called.
		/// </summary>
		protected Optimizer()
		{
			mHandle = GCHandle.Alloc(this);
			mNativeOptimizer = mOptimizerMethods.Optimizer_Create(mHandle);
			RegisterCallbacks();
		}

		private void RegisterCallbacks()
		{
			mDestroyCallback = this.FreeHandle;
			mOptimizerMethods.Optimizer_SetDestroyCallback(mNativeOptimizer, mDestroyCallback);
			mCreateSolvingUnitsCallback = this.CreateSolvingUnitsInternal;
			mOptimizerMethods.Optimizer_SetCreateSolvingUnitsCallback(mNativeOptimizer, mCreateSolvingUnitsCallback);
			mCreateInputDataCallback = this.CreateInputDataInternal;
			mOptimizerMethods.Optimizer_SetCreateInputDataInternalCallback(mNativeOptimizer, mCreateInputDataCallback);
			mCreateInitialSolutionCallback = this.CreateInitialSolutionInternal;
			mOptimizerMethods.Optimizer_SetCreateInitialSolutionInternalCallback(mNativeOptimizer, mCreateInitialSolutionCallback);
			mHasInvalidSolutionsCallback = this.HasInvalidSolutions;
			mOptimizerMethods.Optimizer_SetHasInvalidSolutionsCallback(mNativeOptimizer, mHasInvalidSolutionsCallback);
			mOnBestSolutionFoundCallback = this.OnBestSolutionFound;
			mOptimizerMethods.Optimizer_SetOnBestSolutionFoundCallback(mNativeOptimizer, mOnBestSolutionFoundCallback);
			mOnMultiObjectiveBestSolutionFoundCallback = this.OnMultiObjectiveBestSolutionFound;
			mOptimizerMethods.Optimizer_SetOnMultiObjectiveBestSolutionFoundCallback(mNativeOptimizer, mOnMultiObjectiveBestSolutionFoundCallback);
			mOnSecondPassedCallback = this.OnSecondPassed;
			mOptimizerMethods.Optimizer_SetOnSecondPassedCallback(mNativeOptimizer, mOnSecondPassedCallback);
			mOnSolutionWriteCallback = this.OnSolutionWrite;
			mOptimizerMethods.Optimizer_SetOnSolutionWriteCallback(mNativeOptimizer, mOnSolutionWriteCallback);
			mDeserializeInputDataCallback = this.DeserializeInputDataInternal;
			mOptimizerMethods.Optimizer_SetDeserializeInputDataCallback(mNativeOptimizer, mDeserializeInputDataCallback);
			mDeserializeSolutionCallback = this.DeserializeSolutionInternal;
			mOptimizerMethods.Optimizer_SetDeserializeSolutionCallback(mNativeOptimizer, mDeserializeSolutionCallback);
			mCanTerminateCallback = this.CanTerminate;
			mOptimizerMethods.Optimizer_SetCanTerminateCallback(mNativeOptimizer, mCanTerminateCallback);
		}

		/// <summary>
		/// Destroys the native optimizer.
		/// </summary>
		public void Dispose()
		{
			if (mNativeOptimizer == IntPtr.Zero)
				return;
			mOptimizerMethods.Optimizer_Destroy(mNativeOptimizer);
			mNativeOptimizer = IntPtr.Zero;
		}

		internal IntPtr GetNativeOptimizer()
		{
			return mNativeOptimizer;
		}

		private void FreeHandle()
		{
			mHandle.Free();
		}

		private IntPtr mNativeOptimizer;
		private GCHandle mHandle;
		private Internal.CallbackDelegates.DGVoid mDestroyCallback;
		private Internal.CallbackDelegates.DGCreateSolvingUnits mCreateSolvingUnitsCallback;
		private Internal.CallbackDelegates.DGRetPointer mCreateInputDataCallback;
		private Internal.CallbackDelegates.DGRetPointer mCreateInitialSolutionCallback;
		private Internal.CallbackDelegates.DGRetBool mHasInvalidSolutionsCallback;
		private Internal.CallbackDelegates.DGOnBestSolutionFound mOnBestSolutionFoundCallback;
		private Internal.CallbackDelegates.DGOnMultiObjectiveBestSolutionFound mOnMultiObjectiveBestSolutionFoundCallback;
		private Internal.CallbackDelegates.DGOnSecondPassed mOnSecondPassedCallback;
		private Internal.CallbackDelegates.DGOnSolutionWrite mOnSolutionWriteCallback;
		private Internal.CallbackDelegates.DGDeserializeData mDeserializeInputDataCallback;
		private Internal.CallbackDelegates.DGDeserializeData mDeserializeSolutionCallback;
		private Internal.CallbackDelegates.DGRetBool mCanTerminateCallback;


		private InputDataType mInput;
		private string mInputSource;

		/// <summary>
		/// The current problem instance.
		/// </summary>
		public InputDataType Input
		{
			get
			{
				return this.mInput;
			}
		}

		/// <summary>
		/// The input source of the current instance. (Can be a file apth, a URI or a string.)
		/// </summary>
		public string InputSource
		{
			get
			{
				return this.mInputSource;
			}
			set
			{
				this.mInputSource = value;
				mOptimizerMethods.Optimizer_SetInputSource(this.mNativeOptimizer, this.mInputSource);
			}
		}

		/// <summary>
		/// The exceptions that may be thrown during the execution of solving units are ignored if this is true. If false execution is stopped after an exception is thrown.
		/// </summary>
		public bool IgnoreSolvingUnitExceptions 
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetIgnoreSolvingUnitExceptions(mNativeOptimizer);
			}
			set
			{
				mOptimizerMethods.Optimizer_SetIgnoreSolvingUnitExceptions(mNativeOptimizer, value);
			}
		}

		/// <summary>
		/// The number of objectives of the current problem.
		/// </summary>
		public int NrObjectives {
			get {
				return mOptimizerMethods.Optimizer_GetNrObjectives(mNativeOptimizer);
			}
			set {
				mOptimizerMethods.Optimizer_SetNrObjectives(mNativeOptimizer, value);
			}
		}

		/// <summary>
		/// Returns whether the instance is initialized or not.
		/// </summary>
		public bool IsInitialized()
		{
			return mOptimizerMethods.Optimizer_IsInitialized(mNativeOptimizer);
		}

		/// <summary>
		/// Run the optimizer.
		/// </summary>
		public bool Run()
		{
			IntPtr exception;
			bool ret = mOptimizerMethods.Optimizer_Run(mNativeOptimizer, out exception);
			if (exception != IntPtr.Zero)
			{
				throw (GCHandle.FromIntPtr(exception).Target as ManagedException).InnerException;
			}
			return ret;
		}

		private int CreateSolvingUnitsInternal(int count, IntPtr solvingUnits, bool ignoreExceptions)
		{
			if (mSolvingUnitHandles == null)
			{
				mSolvingUnitHandles = new List<long>();
				foreach (var su in this.CreateSolvingUnits())
				{
					var tsu = (su as SolvingUnit<SolutionType, InputDataType>);
					tsu.IgnoreExceptions = ignoreExceptions;
					mSolvingUnitHandles.Add(tsu.GetNativeSolvingUnit().ToInt64());
				}
				return mSolvingUnitHandles.Count;
			}
			else
			{
				Marshal.Copy(mSolvingUnitHandles.ToArray(), 0, solvingUnits, count);
				mSolvingUnitHandles = null;
				return count;
			}
		}

		/// <summary>
		/// Creates the solving units that will be used by the optimizer to attack the problem.
		/// An implementation of the Optimizer may overload this method to create a specific set of solving units for its specific problem.
		/// The base implementation returns all solving units that have been defined and return true for IsRelevant. 
		/// This includes arbitrary types deriving from SolvingUnit . In other words, all of the specific solving units you write for a specific problem are automtically added to the list if IsRelevant() returns true.
		/// </summary>
		/// <returns>An enumerable list of solving units.</returns>
		public virtual IEnumerable CreateSolvingUnits()
		{
			return GetSolvingUnitList();
		}

		private List<long> mSolvingUnitHandles;

		/// <summary>
		/// Returns a list of all possible solving units that are applicable to the current problem.
		/// </summary>
		public List<SolvingUnit<SolutionType, InputDataType>> GetSolvingUnitList()
		{
			List<SolvingUnit<SolutionType, InputDataType>> solvingUnits = new List<SolvingUnit<SolutionType, InputDataType>>();
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				var types = asm.GetTypes();
				Array.Sort<Type>(types, (t1, t2) => string.CompareOrdinal(t1.Name, t2.Name));
				foreach (var type in types)
				{
					if (!type.IsAbstract && type.IsSubclassOf(typeof(SolvingUnit<SolutionType, InputDataType>)))
					{
						var method = GetIsRelevantMethod(type);
						if (method != null && (bool)method.Invoke(null, new object[] { Input }))
						{
							if (type.GetConstructor(Type.EmptyTypes) != null) // can create directly
							{
								solvingUnits.Add(Activator.CreateInstance(type) as SolvingUnit<SolutionType, InputDataType>);
							}
							var parUnits = GetParameterizedUnits(type);
							if (parUnits != null && parUnits.Count > 0)
							{
								foreach (var parUnit in parUnits)
								{
									solvingUnits.Add(parUnit);
								}
							}
						}
					}
				}
			}
			return solvingUnits;
		}
		
		private List<SolvingUnit<SolutionType, InputDataType>> GetParameterizedUnits(Type t)
		{
			List<SolvingUnit<SolutionType, InputDataType>> parUnits = null;
			MethodInfo mi_CreateParameterized = null;
			while (true)
			{
				mi_CreateParameterized = t.GetMethod("CreateParameterized", BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(InputDataType) }, null);
				if (mi_CreateParameterized == null)
				{
					t = t.BaseType;
					if (t == typeof(SolvingUnit<SolutionType, InputDataType>))
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
			if (mi_CreateParameterized != null)
			{
				var parUnitObj = mi_CreateParameterized.Invoke(null, new object[] { Input });
				if (parUnitObj != null)
					parUnits = (List<SolvingUnit<SolutionType, InputDataType>>)parUnitObj;
			}
			return parUnits;
		}

		private MethodInfo GetIsRelevantMethod(Type t)
		{
			MethodInfo method;
			while (true)
			{
				method = t.GetMethod("IsRelevant", BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(InputDataType) }, null);
				if (method == null || method.ReturnType != typeof(bool))
				{
					if (t == typeof(SolvingUnit<SolutionType, InputDataType>))
					{
						break;
					}
					t = t.BaseType;
				}
				else
				{
					return method;
				}
			}
			return null;
		}

		private IntPtr CreateInputDataInternal()
		{
			mInput = this.CreateInputData();
			if (mInput == null)
				return IntPtr.Zero;
			return mInput.GetNativeInputData();
		}

		/// <summary>
		/// Overriden by implementing classes.
		/// Returns whether the problem has invalid solutions.
		/// </summary>
		public abstract bool HasInvalidSolutions();

		/// <summary>
		/// Overriden by implementing classes.
		/// Is used to create the problem specific intance "from scratch", i.e. using knowledge gained from reading
		/// the input file, for example.
		/// </summary>
		/// <returns>The newly created instance.</returns>
		protected abstract InputDataType CreateInputData();

		private IntPtr CreateInitialSolutionInternal()
		{
			SolutionType sol = this.CreateInitialSolution();
			if (sol == null)
			{
				return IntPtr.Zero;
			}
			return sol.GetNativeSolution();
		}

		/// <summary>
		/// Overriden by implementing classes.
		/// Is used to create the problem specific initial solution for intialized Optimizers.
		/// If an initial solution is not needed then the implementing classes can return "null".
		/// </summary>
		/// <returns>The problem specific solution.</returns>
		protected abstract SolutionType CreateInitialSolution();

		private IntPtr DeserializeInputDataInternal(IntPtr data, int size)
		{
			byte[] byteData = new byte[size];
			System.Runtime.InteropServices.Marshal.Copy(data, byteData, 0, size);
			MemoryStream stream = new MemoryStream(byteData);
			mInput = DeserializeInputData(stream);
			if (mInput == null)
				return IntPtr.Zero;
			return mInput.GetNativeInputData();
		}

		/// <summary>
		/// This method is called to deserialize InputData from a stream. 
		/// If a user wants to use a specific, custom serialization, then he should overload this method.
		/// Returns "null", whenever something went wrong...
		/// </summary>
		/// <param name="stream">The stream containing the serialized data.</param>
		/// <returns>An instance of the problem specific InputData.</returns>
		public virtual InputDataType DeserializeInputData(Stream stream)
		{
			try
			{
				BinaryFormatter bf = new BinaryFormatter { Binder = new ProblemTypesBinder() };
				return bf.Deserialize(stream) as InputDataType;
			}
			catch (Exception)
			{
				return null;
			}
		}

		private IntPtr DeserializeSolutionInternal(IntPtr data, int size)
		{
			byte[] byteData = new byte[size];
			System.Runtime.InteropServices.Marshal.Copy(data, byteData, 0, size);
			MemoryStream stream = new MemoryStream(byteData);
			var sol = DeserializeSolution(stream);
			if (sol == null)
			{
				return IntPtr.Zero;
			}
			return sol.GetNativeSolution();
		}

		/// <summary>
		/// This method is called to deserialize an initial Solution from a stream. 
		/// If a user wants to use a specific, custom serialization, then he should overload this method.
		/// Returns "null", whenever something went wrong...
		/// </summary>
		/// <param name="stream">The stream containing the serialized data.</param>
		/// <returns>An instance of the problem specific Solution.</returns>
		public virtual SolutionType DeserializeSolution(Stream stream)
		{
			try
			{
				BinaryFormatter bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All, mInput)) { Binder = new ProblemTypesBinder() };
				return bf.Deserialize(stream) as SolutionType;
			}
			catch(Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Lets the formatter create only types of the input data's and the solution's assemblies
		/// and of this library, with primitive values, strings and generic collections of them, so
		/// bytes from a remote optimizer cannot create any other object.
		/// </summary>
		private sealed class ProblemTypesBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName, true);
				if (!IsAllowed(type))
					throw new SerializationException("Type not allowed: " + type.FullName);
				return type;
			}

			private static bool IsAllowed(Type type)
			{
				if (type.IsArray)
					return IsAllowed(type.GetElementType());
				if (type.IsGenericType && !Array.TrueForAll(type.GetGenericArguments(), IsAllowed))
					return false;
				Assembly assembly = type.Assembly;
				return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
					|| type == typeof(DateTime) || type == typeof(Guid)
					|| (type.IsGenericType && type.Namespace == "System.Collections.Generic")
					|| assembly == typeof(InputDataType).Assembly || assembly == typeof(SolutionType).Assembly
					|| assembly == typeof(InputData).Assembly;
			}
		}

		/// <summary>
		/// Returns the best solution.
		/// See also the note on Solution ownership!
		/// </summary>
		public SolutionType GetBestSolution()
		{
			IntPtr solHandle = mOptimizerMethods.Optimizer_GetBestSolution(mNativeOptimizer);
			if (solHandle == IntPtr.Zero)
			{
				return null;
			}
			GCHandle solution = GCHandle.FromIntPtr(solHandle);
			return solution.Target as SolutionType;
		}

		/// <summary>
		/// Returns the best solution of a specific objective for multiobjective problems.
		/// See also the note on Solution ownership!
		/// </summary>
		public SolutionType GetBestSolution(int objectiveIdx)
		{
			IntPtr solHandle = mOptimizerMethods.Optimizer_GetBestSolutionObjective(mNativeOptimizer, objectiveIdx);
			if (solHandle == IntPtr.Zero)
			{
				return null;
			}
			GCHandle solution = GCHandle.FromIntPtr(solHandle);
			return solution.Target as SolutionType;
		}

		/// <summary>
		/// Returns the best invalid solution.
		/// See also the note on Solution ownership!
		/// </summary>
		public SolutionType GetMinInvalidSolution()
		{
			IntPtr solHandle = mOptimizerMethods.Optimizer_GetMinInvalidSolution(mNativeOptimizer);
			if (solHandle == IntPtr.Zero)
			{
				return null;
			}
			GCHandle solution = GCHandle.FromIntPtr(solHandle);
			return solution.Target as SolutionType;
		}

		/// <summary>
		/// Returns the best valid, or if no valid solution is known, the best invalid solution.
		/// See also the note on Solution ownership!
		/// </summary>
		public SolutionType GetBestValidOrInvalidSolution()
		{
			IntPtr solHandle = mOptimizerMethods.Optimizer_GetBestValidOrInvalidSolution(mNativeOptimizer);
			if (solHandle == IntPtr.Zero)
			{
				return null;
			}
			GCHandle solution = GCHandle.FromIntPtr(solHandle);
			return solution.Target as SolutionType;
		}

		/// <summary>
		/// Returns a deep copy of the best solution.
		/// </summary>
		public SolutionType GetCopyOfBestSolution()
		{
			var sol = GetBestSolution();
			if (sol == null)
			{
				return null;
			}
			return (SolutionType)sol.Copy();
		}

		/// <summary>
		/// Returns a deep copy of the best solution of a specific objective.
		/// Returns "null", if no solution exists for this objective.
		/// </summary>
		public SolutionType GetCopyOfBestSolution(int objectiveIdx)
		{
			var sol = GetBestSolution(objectiveIdx);
			if (sol == null)
			{
				return null;
			}
			return (SolutionType)sol.Copy();
		}

		/// <summary>
		/// Returns a deep copy of the best invalid solution.
		/// </summary>
		public SolutionType GetCopyOfMinInvalidSolution()
		{
			var sol = this.GetMinInvalidSolution();
			if (sol == null)
			{
				return null;
			}
			return (SolutionType)sol.Copy();
		}

		/// <summary>
		/// Returns a deep copy of the bet valid, or if no valid solution is known, the best invalid solution.
		/// </summary>
		public SolutionType GetCopyOfBestValidOrInvalidSolution()
		{
			var sol = this.GetBestValidOrInvalidSolution();
			if (sol == null)
			{
				return null;
			}
			return (SolutionType)sol.Copy();
		}

		/// <summary>
		/// Returns a vector of all best solutions for a multiobjective problem.
		/// See also the note on Solution ownership! (Especially, if new solutions are found.)
		/// Return "null", if an error occured, or no solutions are available.
		/// </summary>
		public List<SolutionType> GetAllFinalSolutions()
		{
			IntPtr pSolHandles = IntPtr.Zero;
			int size;
			mOptimizerMethods.Optimizer_GetAllFinalSolutions(mNativeOptimizer, out pSolHandles, out size);
			if (pSolHandles != IntPtr.Zero)
			{
				IntPtr[] solHandles = new IntPtr[size];
				Marshal.Copy(pSolHandles, solHandles, 0, size);
				if (solHandles == null)
				{
					return null;
				}
				List<SolutionType> solutions = new List<SolutionType>();
				foreach (var solHandle in solHandles)
				{
					GCHandle handle = GCHandle.FromIntPtr(solHandle);
					SolutionType sol = (SolutionType)handle.Target;
					solutions.Add(sol);
				}
				return solutions;
			}
			return null;
		}

		/// <summary>
		/// Returns a vector of all best solutions for a multiobjective problem.
		/// Only valid solutions.
		/// </summary>
		public List<SolutionType> GetAllValidFinalSolutions()
		{
			IntPtr pSolHandles = IntPtr.Zero;
			int size;
			mOptimizerMethods.Optimizer_GetAllValidFinalSolutions(mNativeOptimizer, out pSolHandles, out size);
			if (pSolHandles != IntPtr.Zero)
			{
				IntPtr[] solHandles = new IntPtr[size];
				Marshal.Copy(pSolHandles, solHandles, 0, size);
				if (solHandles == null)
				{
					return null;
				}
				List<SolutionType> solutions = new List<SolutionType>();
				foreach (var solHandle in solHandles)
				{
					GCHandle handle = GCHandle.FromIntPtr(solHandle);
					SolutionType sol = (SolutionType)handle.Target;
					solutions.Add(sol);
				}
				return solutions;
			}
			return null;
		}

		private List<SolutionType> ConvertSolutionList(Solution<InputData>[] sarr)
		{
			List<SolutionType> lst = new List<SolutionType>(sarr.Length);
			for (int i = 0; i < sarr.Length; i++)
			{
				lst.Add(sarr[i] as SolutionType);
			}
			return lst;
		}

		private delegate T Factory<T>();

		/// <summary>
		/// A Handler type for BestSolutionFound events.
		/// </summary>
		public delegate void BestSolutionFoundHandler(Optimizer<SolutionType, InputDataType> opt, double time, SolutionType solution, SolvingUnit<SolutionType, InputDataType> su);

		/// <summary>
		/// An event that fires whenever a new best solution is found.
		/// </summary>
		public event BestSolutionFoundHandler BestSolutionFound;

		/// <summary>
		/// A Handler type for BestMultiObjectiveSolutionFound events.
		/// </summary>
		public delegate void BestMultiObjectiveSolutionFoundHandler(Optimizer<SolutionType, InputDataType> opt, double time, SolutionType solution, int objectiveIdx, SolvingUnit<SolutionType, InputDataType> su);

		/// <summary>
		/// An event that fires whenever a new best solution of a specific objective (for problems with several objectives) is found.
		/// </summary>
		public event BestMultiObjectiveSolutionFoundHandler BestMultiObjectiveSolutionFound;

		/// <summary>
		/// A Handler type for SecondPassed events.
		/// </summary>
		public delegate void TimeHandler(double time);

		/// <summary>
		/// An event that fires every second.
		/// </summary>
		public event TimeHandler SecondPassed;

		/// <summary>
		/// A Handler type for SolutionWriter events.
		/// </summary>
		public delegate void SolutionWriterHandler(double time, SolutionType solution, int objectiveIdx);

		/// <summary>
		/// An event that fires, whenever a best solution (of a specific object in case of multi objective optimization) is written to a logfile.
		/// </summary>
		public event SolutionWriterHandler SolutionWriter;

		/// <summary>
		/// The runtime of the application in seconds. During this time all objects are allowed to work. When the time expires the optimization procedure decides what to do by means of a use case or a termination strategy.
		/// </summary>
		public int Runtime
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetRuntime(mNativeOptimizer);
			}
			set
			{
				mOptimizerMethods.Optimizer_SetRuntime(mNativeOptimizer, value);
			}
		}

		/// <summary>
		/// The target size of the solution pool (as specified by the user).
		/// </summary>
		public int PoolSize
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetPoolSize(mNativeOptimizer);
			}
			set 
			{
				this.SetPoolSize(value);
			}
		}

		/// <summary>
		/// Sets the target size of the solution pool (as specified by the user).
		/// </summary>
		public bool SetPoolSize(int value)
		{
			return mOptimizerMethods.Optimizer_SetPoolSize(mNativeOptimizer, value);
		}

		/// <summary>
		/// The maximum target size of the solution pool.
		/// </summary>
		public int MaxPoolSize
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetMaxPoolSize(mNativeOptimizer);
			}
			set
			{
				this.SetMaxPoolSize(value);
			}
		}

		/// <summary>
		/// Sets the maximum target size of the solution pool.
		/// Returns whether the value was accepted or not.
		/// </summary>
		public bool SetMaxPoolSize(int value)
		{
			return mOptimizerMethods.Optimizer_SetMaxPoolSize(mNativeOptimizer, value);
		}

		/// <summary>
		/// The number of optimizer threads that are launched at start().
		/// This is not supported (obsolete)
		/// Returns true, if the new value is equal to the old one.
		/// </summary>
		public int NrParallelOptimizers
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetNrParallelOptimizers(mNativeOptimizer);
			}
			set
			{
				this.SetNrParallelOptimizers(value);
			}
		}

		/// <summary>
		/// Sets the number of optimizer threads that are launched at start().
		/// This is not supported (obsolete)
		/// Returns true, if the new value is equal to the old one.
		/// </summary>
		public bool SetNrParallelOptimizers(int value)
		{
			return mOptimizerMethods.Optimizer_SetNrParallelOptimizers(mNativeOptimizer, value);
		}

		/// <summary>
		/// The number of threads for each OptimizerRunner. In the current version there should be only 1. 
		/// Returns true, if the new value is equal to the old one.
		/// </summary>
		public int NrParallelSolvingUnits
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetNrParallelSolvingUnits(mNativeOptimizer);
			}
			set 
			{
				this.SetNrParallelSolvingUnits(value);
			}
		}

		/// <summary>
		/// Sets the number of threads for each OptimizerRunner. In the current version there should be only 1.
		/// Returns true, if the new value is accepted.
		/// </summary>
		public bool SetNrParallelSolvingUnits(int value)
		{
			return mOptimizerMethods.Optimizer_SetNrParallelSolvingUnits(mNativeOptimizer, value);
		}

		/// <summary>
		/// Log file from current version. (not supported in .NET)
		/// </summary>
		public string LogfileScoreEvolution
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetLogfileScoreEvolution(mNativeOptimizer);
			}
			set
			{
				this.SetLogfileScoreEvolution(value);
			}
		}

		/// <summary>
		/// Sets the log file for the score evoluion. (not supported in .NET)
		/// </summary>
		public bool SetLogfileScoreEvolution(string value)
		{
			return mOptimizerMethods.Optimizer_SetLogfileScoreEvolution(mNativeOptimizer, value);
		}

		/// <summary>
		/// Log file name. (not supported in .NET)
		/// </summary>
		public string LogfileSolutionEvolution
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetLogfileSolutionEvolution(mNativeOptimizer);
			}
			set
			{
				this.SetLogfileSolutionEvolution(value);
			}
		}

		/// <summary>
		/// Sets the log file for the solution evolution. (not supported in .NET)
		/// Returns false, if the file cannot be written to.
		/// </summary>
		public bool SetLogfileSolutionEvolution(string value)
		{
			return mOptimizerMethods.Optimizer_SetLogfileSolutionEvolution(mNativeOptimizer, value);
		}

		/// <summary>
		/// Log file name. (not supported in .NET)
		/// </summary>
		public string LogfileSolutionAges
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetLogfileSolutionAges(mNativeOptimizer);
			}
			set
			{
				this.SetLogfileSolutionAges(value);
			}
		}

		/// <summary>
		/// Sets the log file for the solution ages. (not supported in .NET)
		/// Returns false, if the file cannot be written to.
		/// </summary>
		public bool SetLogfileSolutionAges(string value)
		{
			return mOptimizerMethods.Optimizer_SetLogfileSolutionAges(mNativeOptimizer, value);
		}

		/// <summary>
		/// Log file name. (not supported in .NET)
		/// </summary>
		public string LogfileSolvingUnitStatistics
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetLogfileSolvingUnitStatistics(mNativeOptimizer);
			}
			set
			{
				this.SetLogfileSolvingUnitStatistics(value);
			}
		}

		/// <summary>
		/// Sets the log file for the solving unit statistics. (not supported in .NET)
		/// Returns false, if the file cannot be written to.
		/// </summary>
		public bool SetLogfileSolvingUnitStatistics(string value)
		{
			return mOptimizerMethods.Optimizer_SetLogfileSolvingUnitStatistics(mNativeOptimizer, value);
		}

		/// <summary>
		/// Log file name. (not supported in .NET)
		/// </summary>
		public string LogfileCleaningInfo
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetLogfileCleaningInfo(mNativeOptimizer);
			}
			set
			{
				this.SetLogfileCleaningInfo(value);
			}
		}

		/// <summary>
		/// Sets the log file for the cleaning info. (not supported in .NET)
		/// Returns false, if the file cannot be written to.
		/// </summary>
		public bool SetLogfileCleaningInfo(string value)
		{
			return mOptimizerMethods.Optimizer_SetLogfileCleaningInfo(mNativeOptimizer, value);
		}

		/// <summary>
		/// When this value is set to true the locale of the operating system is set as C-Locale which influences the way the log files are written.
		/// </summary>
		public bool UseUserLocale
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetUseUserLocale(mNativeOptimizer);
			}
			set
			{
				this.SetUseUserLocale(value);
			}
		}

		/// <summary>
		/// Sets whether the system should to use the user locale for logging or not.
		/// </summary>
		public bool SetUseUserLocale(bool value)
		{
			return mOptimizerMethods.Optimizer_SetUseUserLocale(mNativeOptimizer, value);
		}

		/// <summary>
		/// The interval in seconds for writing log file entries.
		/// </summary>
		public int LoggingInterval
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetLoggingInterval(mNativeOptimizer);
			}
			set
			{
				this.SetLoggingInterval(value);
			}
		}

		/// <summary>
		/// Sets the interval in seconds for writing log file entries.
		/// Returns false, if value &lt; 1.
		/// </summary>
		public bool SetLoggingInterval(int interval)
		{
			return mOptimizerMethods.Optimizer_SetLoggingInterval(mNativeOptimizer, interval);
		}

		/// <summary>
		/// The maximum number of iterations per OptimizerRunner. Zero means no maximum is set.
		/// </summary>
		public int NrMaxIterations
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetNrMaxIterations(mNativeOptimizer);
			}
			set
			{
				mOptimizerMethods.Optimizer_SetNrMaxIterations(mNativeOptimizer, value);
			}
		}

		/// <summary>
		/// The maximum number of Solving Unit calls allowed to be performed. 0 means no maximum is set (default).
		/// </summary>
		public long NrMaxSolvingUnitCalls
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetNrMaxSolvingUnitCalls(mNativeOptimizer);
			}
			set
			{
				mOptimizerMethods.Optimizer_SetNrMaxSolvingUnitCalls(mNativeOptimizer, value);
			}
		}

		/// <summary>
		/// The target/stop value for an absolutely terminated process. ENABLED, if the value is
		/// not equal to +/- infinity.
		/// </summary>
		public double TerminationValue
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetTerminationValue(mNativeOptimizer);
			}
			set
			{
				mOptimizerMethods.Optimizer_SetTerminationValue(mNativeOptimizer, value);
			}
		}

		/// <summary>
		/// The pool is grown by this factor, if necessary.
		/// </summary>
		public double PoolGrowingFactor
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetPoolGrowingFactor(mNativeOptimizer);
			}
			set
			{
				this.SetPoolGrowingFactor(value);
			}
		}

		/// <summary>
		/// Sets the factor by which the pool is grown, if necessary. A value in (1, MAX_FLOAT]
		/// </summary>
		public bool SetPoolGrowingFactor(double value)
		{
			return mOptimizerMethods.Optimizer_SetPoolGrowingFactor(mNativeOptimizer, value);
		}

		/// <summary>
		/// Every value^th inserted solution causes the pool size limit growing which is determined by PoolGrowingFactor
		/// </summary>
		public int PoolGrowingRate
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetPoolGrowingRate(mNativeOptimizer);
			}
			set
			{
				this.SetPoolGrowingRate(value);
			}
		}

		/// <summary>
		/// Every value^th inserted solution causes the pool size limit growing which is determined by PoolGrowingFactor
		/// </summary>
		public bool SetPoolGrowingRate(int value)
		{
			return mOptimizerMethods.Optimizer_SetPoolGrowingRate(mNativeOptimizer, value);
		}

		/// <summary>
		/// Sets the maximum score of the problem. If not set this is inf
		/// </summary>
		public double MaxScore
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetMaxScore(mNativeOptimizer);
			}
			set
			{
				this.SetMaxScore(value);
			}
		}

		/// <summary>
		/// Sets the maximum score of the problem. If not set this is inf
		/// </summary>
		public bool SetMaxScore(double value)
		{
			return mOptimizerMethods.Optimizer_SetMaxScore(mNativeOptimizer, value);
		}

		/// <summary>
		/// Sets whether the single threaded result should be equal to the multithreaded one 
		/// on architecture with strong memory model
		/// </summary>
		public bool UseSingleThreadedDeterminism
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetUseSingleThreadedDeterminism(mNativeOptimizer);
			}
			set
			{
				mOptimizerMethods.Optimizer_SetUseSingleThreadedDeterminism(mNativeOptimizer, value);
			}
		}

		/// <summary>
		/// The MinNrSolvingUnitCalls set with setMinNrSolvingUnitCalls
		/// </summary>
		public long MinNrSolvingUnitCalls
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetMinNrSolvingUnitCalls(mNativeOptimizer);
			}
			set
			{
				this.SetMinNrSolvingUnitCalls(value);
			}
		}

		/// <summary>
		/// Sets the Minimum of SolvingUnit calls which are run before termination 
		/// </summary>
		public bool SetMinNrSolvingUnitCalls(long value)
		{
			return mOptimizerMethods.Optimizer_SetMinNrSolvingUnitCalls(mNativeOptimizer, value);
		}

		/// <summary>
		/// The MinRuntime set with setMinRuntime
		/// </summary>
		public int MinRuntime
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetMinRuntime(mNativeOptimizer);
			}
			set
			{
				this.SetMinRuntime(value);
			}
		}

		/// <summary>
		/// Sets the minimum runtime of the optimizer (avoids termination before minimum has been reached)
		/// </summary>
		public bool SetMinRuntime(int value)
		{
			return mOptimizerMethods.Optimizer_SetMinRuntime(mNativeOptimizer, value);
		}

		/// <summary>
		/// The MinNrIterations set with setMinNrIterations
		/// </summary>
		public int MinNrIterations
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetMinNrIterations(mNativeOptimizer);
			}
			set
			{
				this.SetMinNrIterations(value);
			}
		}

		/// <summary>
		/// Sets the minimum number of solving unit iterations (avoids termination before minimum has been reached)
		/// </summary>
		public bool SetMinNrIterations(int value)
		{
			return mOptimizerMethods.Optimizer_SetMinNrIterations(mNativeOptimizer, value);
		}

		/// <summary>
		/// Flag whether the RelativeTimeTermination is enabled or not.
		/// The runtime is just an estimation, if and only if the RelativeTimeTermination is enabled!
		/// </summary>
		public bool RelativeTimeTermination
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetRelativeTimeTermination(mNativeOptimizer);
			}
			set
			{
				this.SetRelativeTimeTermination(value);
			}
		}

		/// <summary>
		/// Enables the RelativeTimeTermination and therefore makes the runtime an estimition
		/// Returns false, if the already set value is equal to parameter 'value'.
		/// </summary>
		public bool SetRelativeTimeTermination(bool value)
		{
			return mOptimizerMethods.Optimizer_SetRelativeTimeTermination(mNativeOptimizer, value);
		}

		/// <summary>
		/// Flag whether the RelativeTimeToLastTermination is enabled or not.
		/// </summary>
		public bool RelativeTimeToLastTermination
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetRelativeTimeToLastTermination(mNativeOptimizer);
			}
			set
			{
				this.SetRelativeTimeToLastTermination(value);
			}
		}

		/// <summary>
		/// Enables the RelativeTimeToLastTermination
		/// </summary>
		public bool SetRelativeTimeToLastTermination(bool value)
		{
			return mOptimizerMethods.Optimizer_SetRelativeTimeToLastTermination(mNativeOptimizer, value);
		}

		/// <summary>
		/// Flag whether the ValueTailingOffTermination is enabled or not
		/// </summary>
		public bool ValueTailingOffTermination {
			get {
				return mOptimizerMethods.Optimizer_GetValueTailingOffTermination(mNativeOptimizer);
			}
			set {
				this.SetValueTailingOffTermination(value);
			}
		}

		/// <summary>
		/// Enables the ValueTailingOffTermination
		/// </summary>
		public bool SetValueTailingOffTermination(bool value)
		{
			return mOptimizerMethods.Optimizer_SetValueTailingOffTermination(mNativeOptimizer, value);
		}

		/// <summary>
		/// Flag whether the ValueTrendTailingOffTermination is enabled or not
		/// </summary>
		public bool ValueTrendTailingOffTermination
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetValueTrendTailingOffTermination(mNativeOptimizer);
			}
			set
			{
				this.SetValueTrendTailingOffTermination(value);
			}
		}

		/// <summary>
		/// Enables the ValueTrendTailingOffTermination
		/// </summary>
		public bool SetValueTrendTailingOffTermination(bool value)
		{
			return mOptimizerMethods.Optimizer_SetValueTrendTailingOffTermination(mNativeOptimizer, value);
		}

		/// <summary>
		/// The runtime is estimated as runtime = time_spend*factor, where factor is the value specified in this method.
		/// </summary>
		public double RelativeTimeTerminationFactor
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetRelativeTimeTerminationFactor(mNativeOptimizer);
			}
			set
			{
				this.SetRelativeTimeTerminationFactor(value);
			}
		}

		/// <summary>
		/// The runtime is estimated as runtime = time_spend*factor, where factor is the value specified in this method.
		/// Returns false, if the already set value is equal to parameter 'value'.
		/// </summary>
		public bool SetRelativeTimeTerminationFactor(double value)
		{
			return mOptimizerMethods.Optimizer_SetRelativeTimeTerminationFactor(mNativeOptimizer, value);
		}

		/// <summary>
		/// Minimum number of best solutions, that must be avaliable, before RelativeTermination is allowed to terminate.
		/// Default value is 3.
		/// </summary>
		public int TerminationMinNrBestSolutions
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetTerminationMinNrBestSolutions(mNativeOptimizer);
			}
			set
			{
				this.SetTerminationMinNrBestSolutions(value);
			}
		}

		/// <summary>
		/// Sets the minimum number of best solutions that is required before the termination criteria is allowed to stop.
		/// Returns false, if the value was already set to the parameter 'value'.
		/// </summary>
		public bool SetTerminationMinNrBestSolutions(int value)
		{
			return mOptimizerMethods.Optimizer_SetTerminationMinNrBestSolutions(mNativeOptimizer, value);
		}

		/// <summary>
		/// The runtime is estimted as runtime = time_spend_since_last_bestupdate*factor, where factor is the value specified in this method.
		/// </summary>
		public double RelativeTimeToLastTerminationFactor {
			get {
				return mOptimizerMethods.Optimizer_GetRelativeTimeToLastTerminationFactor(mNativeOptimizer);
			}
			set {
				this.SetRelativeTimeToLastTerminationFactor(value);
			}
		}

		/// <summary>
		/// The runtime is estimted as runtime = time_spend_since_last_bestupdate*factor, where factor is the value specified in this method.
		/// Returns false, if the value was already set to the parameter 'value'
		/// </summary>
		public bool SetRelativeTimeToLastTerminationFactor(double value)
		{
			return mOptimizerMethods.Optimizer_SetRelativeTimeToLastTerminationFactor(mNativeOptimizer, value);
		}

		public double RelativeTimeToLastTerminationInterval
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetRelativeTimeToLastTerminationInterval(mNativeOptimizer);
			}
			set
			{
				this.SetRelativeTimeToLastTerminationInterval(value);
			}
		}

		/// <summary>
		/// Returns false, if the already set value is equal to the parameter value
		/// </summary>
		public bool SetRelativeTimeToLastTerminationInterval(double value)
		{
			return mOptimizerMethods.Optimizer_SetRelativeTimeToLastTerminationInterval(mNativeOptimizer, value);
		}

		/// <summary>
		/// The factor for the value tailing off term.
		/// </summary>
		public double ValueTailingOffTerminationFactor
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetValueTailingOffTerminationFactor(mNativeOptimizer);
			}
			set
			{
				this.SetValueTailingOffTerminationFactor(value);
			}
		}

		/// <summary>
		/// The factor for the value tailing off criterion. The run stops, if the factor is reached.
		/// </summary>
		public bool SetValueTailingOffTerminationFactor(double value)
		{
			return mOptimizerMethods.Optimizer_SetValueTailingOffTerminationFactor(mNativeOptimizer, value);
		}

		/// <summary>
		/// Amount of values, that are included to compute the tailing off progress. Also the amount of values, that have
		/// to be exceeded by the factor for the run to stop.
		/// </summary>
		public int ValueTailingOffTerminationSteps
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetValueTailingOffTerminationSteps(mNativeOptimizer);
			}
			set
			{
				this.SetValueTailingOffTerminationSteps(value);
			}
		}

		/// <summary>
		/// Amount of values, that are included to compute the tailing off progress. Also the amount of values, that have
		/// to be exceeded by the factor for the run to stop.
		/// Returns "false", if the already set value is equal to the parameter 'value'.
		/// </summary>
		public bool SetValueTailingOffTerminationSteps(int value)
		{
			return mOptimizerMethods.Optimizer_SetValueTailingOffTerminationSteps(mNativeOptimizer, value);
		}

		/// <summary>
		/// maximum allowed trend for the run not to terminate.
		/// </summary>
		public double ValueTrendTailingOffTerminationFactor
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetValueTrendTailingOffTerminationFactor(mNativeOptimizer);
			}
			set
			{
				this.SetValueTrendTailingOffTerminationFactor(value);
			}
		}

		/// <summary>
		/// maximum allowed trend for the run not to terminate. If the trend reaches the factor the run will stop if the other prerequisites apply too.
		/// </summary>
		public bool SetValueTrendTailingOffTerminationFactor(double value)
		{
			return mOptimizerMethods.Optimizer_SetValueTrendTailingOffTerminationFactor(mNativeOptimizer, value);
		}

		/// <summary>
		/// Number of successive derivations for the trend computation.
		/// </summary>
		public int ValueTrendTailingOffTerminationNrDerivations
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetValueTrendTailingOffTerminationNrDerivations(mNativeOptimizer);
			}
			set
			{
				this.SetValueTrendTailingOffTerminationNrDerivations(value);
			}
		}

		/// <summary>
		/// Number of successive derivations for the trend computation.
		/// Returns "false" if the already set value is equal to the parameter value.
		/// </summary>
		public bool SetValueTrendTailingOffTerminationNrDerivations(int value)
		{
			return mOptimizerMethods.Optimizer_SetValueTrendTailingOffTerminationNrDerivations(mNativeOptimizer, value);
		}

		/// <summary>
		/// Accessor for the tailing off division type
		/// </summary>
		public TailingDivisionType ValueTailingOffTerminationDivisionType
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetValueTailingOffTerminationDivisionType(mNativeOptimizer);
			}
			set
			{
				this.SetValueTailingOffTerminationDivisionType(value);
			}
		}

		/// <summary>
		/// Sets the tailing off division type
		/// Returns "false" if the already set value is equal to the parameter value.
		/// </summary>
		public bool SetValueTailingOffTerminationDivisionType(TailingDivisionType value)
		{
			return mOptimizerMethods.Optimizer_SetValueTailingOffTerminationDivisionType(mNativeOptimizer, value);
		}

		/// <summary>
		/// Accessor for the tailing off termination reference
		/// </summary>
		public TailingOffTerminationReference ValueTailingOffTerminationReference
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetValueTailingOffTerminationReference(mNativeOptimizer);
			}
			set
			{
				this.SetValueTailingOffTerminationReference(value);
			}
		}

		/// <summary>
		/// Sets the tailing off termination reference. Always factor*value is used after 2 factor*value is used, etc.
		/// Returns "false" if the already set value is equal to the parameter value.
		/// </summary>
		public bool SetValueTailingOffTerminationReference(TailingOffTerminationReference value)
		{
			return mOptimizerMethods.Optimizer_SetValueTailingOffTerminationReference(mNativeOptimizer, value);
		}

		/// <summary>
		/// Returns the already set "termination reason". The termination reason can be changed as a reaction to calling the terminate() method, opening the terminate-dialog.
		/// </summary>
		public TerminationReason TerminationReason
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetTerminationReason(mNativeOptimizer);
			}
		}

		/// <summary>
		/// Flag which defines if the Optimizer is currently able to terminate (only used for terminate() currently)
		/// </summary>
		public virtual bool CanTerminate()
		{
			return true;
		}

		/// <summary>
		/// The solution exchange mode. 
		/// </summary>
		public SolutionExchangeMode SolutionExchangeMode
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetSolutionExchangeMode(mNativeOptimizer);
			}
			set
			{
				this.SetSolutionExchangeMode(value);
			}
		}

		/// <summary>
		/// Sets the solution exchange mode.
		/// Returns "false" if the already set value is equal to the parameter value.
		/// </summary>
		public bool SetSolutionExchangeMode(SolutionExchangeMode value)
		{
			return mOptimizerMethods.Optimizer_SetSolutionExchangeMode(mNativeOptimizer, value);
		}

		/// <summary>
		/// The interval for the solution exchange procedures. The value specifies the number of iterations between two exchanges.
		/// </summary>
		public int SolutionExchangeInterval
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetSolutionExchangeInterval(mNativeOptimizer);
			}
			set
			{
				this.SetSolutionExchangeInterval(value);
			}
		}

		/// <summary>
		/// Set the interval for the solution exchange procedures. The value specifies the number of iterations between two exchanges.
		/// Returns "false" if the already set value is equal to the parameter value.
		/// </summary>
		public bool SetSolutionExchangeInterval(int value)
		{
			return mOptimizerMethods.Optimizer_SetSolutionExchangeInterval(mNativeOptimizer, value);
		}

		/// <summary>
		/// Sets mode for solution scores. True is the default and results in scores being cacalculated and comapred relative to runtime.
		/// If you set it to false, scores will compared relative to iteration count. Note for the latter that it is sometimes impossible
		/// to reach the same number of iterations on multiple runs on the same machine, so regardless of determinism, you will get
		/// varying behaviour.
		/// </summary>
		public void SetUseRuntimeForScores(bool value)
		{
			mOptimizerMethods.Optimizer_SetUseRuntimeForScores(mNativeOptimizer, value);
		}

		/// <summary>
		/// States with which mode scores are compared (with runtime or without). See also setUseRuntimeForScores.
		/// </summary>
		public bool UsesRuntimeForScores()
		{
			return mOptimizerMethods.Optimizer_UsesRuntimeForScores(mNativeOptimizer);
		}

		/// <summary>
		/// Sets the optimizer in deterministic mode.
		/// </summary>
		public void SetDeterministicMode()
		{
			mOptimizerMethods.Optimizer_SetDeterministicMode(mNativeOptimizer);
			if (!mInitialSeedSet)
			{
				mOptimizerMethods.Optimizer_SetInitialSeed(mNativeOptimizer, 0);
			}
		}

		/// <summary>
		/// Returns whether the Optimizer instance is in deterministic mode.
		/// </summary>
		public bool IsDeterministicMode 
		{ 
			get 
			{
				return mOptimizerMethods.Optimizer_IsDeterministicMode(mNativeOptimizer);
			} 
		}

		public int OptimizerConnectionPort
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetOptimizerConnectionPort(mNativeOptimizer);
			}
		}

		public bool SetSecureOptimizerConnectionPort(int port)
		{
			return mOptimizerMethods.Optimizer_SetSecureOptimizerConnectionPort(mNativeOptimizer, port);
		}

		public bool SetOptimizerConnectionPort(int port)
		{
			return mOptimizerMethods.Optimizer_SetOptimizerConnectionPort(mNativeOptimizer, port);
		}

		public int SecureOptimizerConnectionPort
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetSecureOptimizerConnectionPort(mNativeOptimizer);
			}
		}

		public bool ConnectToOptimizer(string host, int port, bool secure = false)
		{
			return mOptimizerMethods.Optimizer_ConnectToOptimizer(mNativeOptimizer, host, port, secure);
		}

		public string OptimizerConnectionId
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetOptimizerConnectionId(mNativeOptimizer);
			}
			set
			{
				this.SetOptimizerConnectionId(value);
			}
		}

		public bool SetOptimizerConnectionId(string value)
		{
			return mOptimizerMethods.Optimizer_SetOptimizerConnectionId(mNativeOptimizer, value);
		}

		public void EnableInputDataFetching()
		{
			mOptimizerMethods.Optimizer_EnableInputDataFetching(mNativeOptimizer);
		}

		public bool IsInputDataFetchingEnabled
		{
			get
			{
				return mOptimizerMethods.Optimizer_IsInputDataFetchingEnabled(mNativeOptimizer);
			}
		}

		public void EnableInitialSolutionFetching()
		{
			mOptimizerMethods.Optimizer_EnableInitialSolutionFetching(mNativeOptimizer);
		}

		public bool IsInitialSolutionFetchingEnabled
		{
			get
			{
				return mOptimizerMethods.Optimizer_IsInitialSolutionFetchingEnabled(mNativeOptimizer);
			}
		}

		public int SolutionDistributionInterval
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetSolutionDistributionInterval(mNativeOptimizer);
			}
			set 
			{
				this.SetSolutionDistributionInterval(value);
			}
		}

		public bool SetSolutionDistributionInterval(int value)
		{
			return mOptimizerMethods.Optimizer_SetSolutionDistributionInterval(mNativeOptimizer, value);
		}

		public int FirstSolutionDistributionInterval
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetFirstSolutionDistributionInterval(mNativeOptimizer);
			}
			set
			{
				this.SetFirstSolutionDistributionInterval(value);
			}
		}

		public bool SetFirstSolutionDistributionInterval(int value)
		{
			return mOptimizerMethods.Optimizer_SetFirstSolutionDistributionInterval(mNativeOptimizer, value);
		}

		public int DataCompressionThreshold
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetDataCompressionThreshold(mNativeOptimizer);
			}
			set
			{
				this.SetDataCompressionThreshold(value);
			}
		}

		public bool SetDataCompressionThreshold(int value)
		{
			return mOptimizerMethods.Optimizer_SetDataCompressionThreshold(mNativeOptimizer, value);
		}

		public bool IsRunning
		{
			get
			{
				return mOptimizerMethods.Optimizer_IsRunning(mNativeOptimizer);
			}
		}

		private static bool mInitialSeedSet = false;

		/// <summary>
		/// Sets the initial seed.
		/// </summary>
		public static void SetInitialSeed(int seed)
		{
			mOptimizerMethods.Optimizer_StaticSetInitialSeed(seed);
			Util.Randomizer.SetGlobalSeed(seed + 1000);
			mInitialSeedSet = true;
		}

		/// <summary>
		/// Returns true, whethe the optimization has finished already.
		/// </summary>
		public bool IsFinished 
		{
			get 
			{
				return mOptimizerMethods.Optimizer_IsFinished(mNativeOptimizer);
			}
		}

		/// <summary>
		/// Stops the optimization.
		/// </summary>
		public void Stop()
		{
			mOptimizerMethods.Optimizer_Stop(mNativeOptimizer);
		}

		/// <summary>
		/// Pauses the optimization.
		/// </summary>
		public bool Pause(bool releaseLicensedThreads = false)
		{
			return mOptimizerMethods.Optimizer_Pause(mNativeOptimizer, releaseLicensedThreads);
		}

		/// <summary>
		/// Continues optimization if it was paused before.
		/// </summary>
		public bool Resume()
		{
			return mOptimizerMethods.Optimizer_Resume(mNativeOptimizer);
		}

		/// <summary>
		/// Injects a solution externally.
		/// </summary>
		public void Inject(SolutionType s, string source = "")
		{
			mOptimizerMethods.Optimizer_Inject(mNativeOptimizer, s.GetNativeSolution(), source);
		}

		/// <summary>
		/// Add a change to change the input while optimization is running.
		/// </summary>
		public void HandleChange(ChangeObject co)
		{
			mOptimizerMethods.Optimizer_HandleChange(mNativeOptimizer, co.GetNativeObject());
		}

		public double Time
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetTime(mNativeOptimizer);
			}
		}

		public double Duration
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetDuration(mNativeOptimizer);
			}
		}

		public long NrIterations
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetNrIterations(mNativeOptimizer);
			}
		}

		public long NrSolvingUnitCalls
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetNrSolvingUnitCalls(mNativeOptimizer);
			}
		}

		public double CPUTime
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetCPUTime(mNativeOptimizer);
			}
		}

		public double AverageChainLength
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetAverageChainLength(mNativeOptimizer);
			}
		}

		public double SolutionCollisionFactor
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetSolutionCollisionFactor(mNativeOptimizer);
			}
		}

		public double CleaningTime
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetCleaningTime(mNativeOptimizer);
			}
		}

		public int IntermediateSolutionInterval
		{
			get
			{
				return mOptimizerMethods.Optimizer_GetIntermediateSolutionInterval(mNativeOptimizer);
			}
			set
			{
				mOptimizerMethods.Optimizer_SetIntermediateSolutionInterval(mNativeOptimizer, value);
			}
		}

		private void OnBestSolutionFound(double time, IntPtr s, IntPtr su)
		{
			GCHandle solution = GCHandle.FromIntPtr(s);
			SolutionType ss = (SolutionType)solution.Target;
			SolvingUnit<SolutionType, InputDataType> tsu = null;
			if (su != IntPtr.Zero)
			{
				tsu = (SolvingUnit<SolutionType, InputDataType>)(GCHandle.FromIntPtr(su).Target);
			}
			if (BestSolutionFound != null)
				BestSolutionFound(this, time, ss, tsu);
		}


		private void OnMultiObjectiveBestSolutionFound(double time, IntPtr s, int objectiveIdx, IntPtr su)
		{
			GCHandle solution = GCHandle.FromIntPtr(s);
			SolutionType ss = (SolutionType)solution.Target;
			SolvingUnit<SolutionType, InputDataType> tsu = null;
			if (su != IntPtr.Zero)
			{
				tsu = (SolvingUnit<SolutionType, InputDataType>)(GCHandle.FromIntPtr(su).Target);
			}
			if (BestMultiObjectiveSolutionFound != null)
				BestMultiObjectiveSolutionFound(this, time, ss, objectiveIdx, tsu);
		}

		private void OnSecondPassed(double time)
		{
			if (SecondPassed != null)
				SecondPassed(time);
		}

		private void OnSolutionWrite(double time, IntPtr s, int objectiveIdx)
		{
			GCHandle solution = GCHandle.FromIntPtr(s);
			SolutionType ss = (SolutionType)solution.Target;
			if (SolutionWriter != null)
				SolutionWriter(time, ss, objectiveIdx);
		}

		private List<SolvingUnit<SolutionType, InputDataType>> mSolvingUnits;
		
		/// <summary>
		/// Returns the list of solving units assembled by the optimizer.
		/// </summary>
		public List<SolvingUnit<SolutionType, InputDataType>> GetSolvingUnits()
		{
			if (mSolvingUnits == null)
			{
				IntPtr pSu = IntPtr.Zero;
				int size;
				mOptimizerMethods.Optimizer_GetSolvingUnits(mNativeOptimizer, out pSu, out size);
				if (pSu != IntPtr.Zero)
				{
					IntPtr[] su = new IntPtr[size];
					Marshal.Copy(pSu, su, 0, size);
					if (su == null)
					{
						return null;
					}
					mSolvingUnits = new List<SolvingUnit<SolutionType, InputDataType>>();
					foreach (var handle in su)
					{
						GCHandle suHandle = GCHandle.FromIntPtr(handle);
						SolvingUnit<SolutionType, InputDataType> sUnit = (SolvingUnit<SolutionType, InputDataType>)suHandle.Target;
						mSolvingUnits.Add(sUnit);
					}
				}
				else
					return null;
			}
			return mSolvingUnits;
		}

	}

}
