using System;
using System.IO;
using System.Runtime.InteropServices;
using Synoro.Core.Internal;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using static Synoro.Core.Internal.CallbackDelegates;

namespace Synoro.Core
{
	/// <summary>
	/// Input data for optimization is derived from this class.
	/// </summary>
	[Serializable()]
	abstract public class InputData
	{
		private static IInputDataMethods mInputDataMethods = new InputDataMethodsImplementation(InteropDotNet.LibraryLoader.Instance);

		/// <summary>
		/// Native pointer, handle and delegates belong to this process only, so they are not
		/// serialized and are rebuilt by Initialize after deserialization.
		/// </summary>
		[NonSerialized()]
		private IntPtr mNativeInput;
		[NonSerialized()]
		private GCHandle mHandle;
		[NonSerialized()]
		private DGVoid mDestroyCallback;
		[NonSerialized()]
		private DGHandleChangeObject mHandleChangeCallback;
		[NonSerialized()]
		private DGSerialize mSerializeSolutionCallback;

		private byte[] mSerialized;

		protected InputData() 
		{
			Initialize();			
		}

		private void Initialize()
		{
			// The handle keeps this instance alive while native code refers to it; only the
			// destroy callback frees it.
			mHandle = GCHandle.Alloc(this);
			mNativeInput = mInputDataMethods.InputData_Create(mHandle);
			RegisterCallbacks();
		}
		private void RegisterCallbacks()
		{					
			// Each delegate is stored in a field so it stays reachable while the native side holds
			// its function pointer; a local delegate could be collected and leave a dangling
			// callback.
			this.mDestroyCallback = new DGVoid(FreeHandle);
			mInputDataMethods.InputData_SetDestroyCallback(mNativeInput, mDestroyCallback);
			
			this.mHandleChangeCallback = new DGHandleChangeObject(HandleChangeInternal);
			mInputDataMethods.InputData_SetHandleChangeInternalCallback(mNativeInput, mHandleChangeCallback);

			this.mSerializeSolutionCallback = new DGSerialize(GetSerializedBytes);
			mInputDataMethods.InputData_SetGetSerializedBytesCallback(mNativeInput, mSerializeSolutionCallback);
		}

		private void FreeHandle()
		{
			mHandle.Free();
		}

		internal IntPtr GetNativeInputData()
		{
			return mNativeInput;
		}

		/// <summary>
		/// Override this if your class needs to handle change objects, for 
		/// example, provide an updated list of jobs or resources when changes 
		/// are made in Xpress-Mosel.
		/// </summary>
		/// <param name="co">
		/// <see cref="ChangeObject"/>
		/// </param>
		public virtual void HandleChange(ChangeObject co)
		{
			// Do nothing; override in derived class if you need to handle changeObjects
		}

		private void HandleChangeInternal(IntPtr co)
		{			
			// co is a GCHandle pointer whose target must be a ChangeObject, or the cast throws.
			GCHandle handle = GCHandle.FromIntPtr(co);
			ChangeObject cobj = (ChangeObject)handle.Target;
			HandleChange(cobj);
		}
		
		/// <summary>
		/// Override this method if you want to handle serialization of the 
		/// input data in a custom way.
		/// </summary>
		/// <remarks>
		/// <para>
		/// If you override this method, make sure to implement the 
		/// <see cref="System.Runtime.Serialization.IDeserializationCallback"/>
		/// to handle initialization of the ManagedOptimization library after
		/// the input data has been deserialized. See code snippet below for an
		/// example. Your custom Serialize method *must* call the default 
		/// serialization first.
		/// <code>    
		/// /// Example: 
		/// namespace BasicInput
		/// {
		///   [Serializable()]
		///   public class Input : InputData
		///   {       
		///     /// Add your custom serialize function.
		///	    public override bool Serialize(Stream stream)
		///	    {
		///	      bool success = base.Serialize(stream);
		///       success = success && _mSol.Serialize(stream);
		///	      return success;
		///	    }
		///   }
		/// }
		/// </code>
		/// </para>
		/// </remarks>
		/// <param name="stream">
		/// This parameter should be ignored when the optimization is run from
		/// within Mosel. Refer to the source code of this function for details.
		/// </param>
		/// <returns>
		/// true if successful
		/// </returns>
		public virtual bool Serialize(Stream stream)
		{
			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, this);
				return true;
			}
			catch (Exception)
			{
				// Serialization errors are swallowed, so the size call then returns 0.
				return false;
			}
        }

        /// <summary>
        /// Two-call protocol: first call with a null dest serializes, caches the bytes and returns
        /// their size; the second call copies that cache and clears it. A copy call without a prior
        /// size call reports an error and returns 0.
        /// </summary>
        private int GetSerializedBytes(IntPtr dest, out IntPtr error)
        {
           error = IntPtr.Zero;
           int nSerialized = 0;
           try
           {
				if ( dest == IntPtr.Zero)
				{  // If dest is NULL, Serialize the data, return the size
					MemoryStream stream = new MemoryStream();
					if ( this.Serialize(stream) )
					{
						mSerialized = stream.ToArray();
						nSerialized = mSerialized.Length;
					}
				}
				else
				{  // if dest not NULL, Copy the serialized data
					Marshal.Copy(mSerialized, 0, dest, mSerialized.Length);
					nSerialized = mSerialized.Length;
					mSerialized = null;
				}
           }
           catch(Exception e)
           {
              // Exceptions are passed back as a native error handle rather than thrown across the
              // native boundary.
              ManagedException synoroError = new ManagedException();
              synoroError.InnerException = e;
              error = synoroError.Handle;
           }
           
           return nSerialized;
        }

		/// <summary>
		/// Called after deserialization is finished.
		///        This function is required to make sure that the optimization library
		///        can be called to reinitialize it self after the input data instance 
		///        has been deserialized. This function is called automatically and should 
		///        not be called by the user.
		/// </summary>
		/// <param name="ctx">
		/// From the .NET documentation: The StreamingContext for the serialization operation.
		/// </param>
		[OnDeserialized()]
		private void OnDeserialized(StreamingContext ctx) 
		{
			// BinaryFormatter does not run constructors, so the native object and callbacks must
			// be created again here.
			Initialize();
		}
	}
}
