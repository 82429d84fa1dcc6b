/*
 * Ties each managed change object to a native counterpart. The constructor creates the native
 * object with a handle to itself, then registers two callbacks: one frees that handle when the
 * native side destroys the object, and one turns a native merge request back into a call to Merge
 * with the other managed object.
 */
using System;
using System.Runtime.InteropServices;
using Synoro.Core.Internal;

namespace Synoro.Core
{
        /// <summary>
        /// Abstract base class for change objects. To create a change object, inherit from this
        /// class and implement Merge().
        /// </summary>
	public abstract class ChangeObject
	{
		private static IChangeObjectMethods mChangeObjectNative = new ChangeObjectMethodsImplementation(InteropDotNet.LibraryLoader.Instance);

		private IntPtr mNativeObject;
		private GCHandle mHandle;
		/// <summary>
		/// The delegates are kept in fields so they stay reachable while native code holds the
		/// callback pointers.
		/// </summary>
		private CallbackDelegates.DGVoid mDestroyCallback;
		private CallbackDelegates.DGMergeChangeObject mMergeInternalCallback;

		//
		// Public (general) interface
		//

		public abstract void Merge(ChangeObject co);

		//
		// Internal interface
		//

		private void FreeHandle()
		{
			mHandle.Free();
		}

		protected ChangeObject()
		{
			mHandle = GCHandle.Alloc(this);
			mNativeObject = mChangeObjectNative.ChangeObject_Create(mHandle);
			
			mDestroyCallback = FreeHandle;
			mChangeObjectNative.ChangeObject_SetDestroyCallback(mNativeObject, mDestroyCallback);

			mMergeInternalCallback = MergeInternal;
			mChangeObjectNative.ChangeObject_SetMergeInternalCallback(mNativeObject, mMergeInternalCallback);
		}

		private void MergeInternal(IntPtr co)
		{
			var handle = GCHandle.FromIntPtr(co);
			var managedChangeObject = (ChangeObject)handle.Target;
			Merge(managedChangeObject);
		}

		internal IntPtr GetNativeObject()
		{
			return mNativeObject;
		}
	}
}
