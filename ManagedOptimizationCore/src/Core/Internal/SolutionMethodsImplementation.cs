/*
 * Binds the solution entry points of the native OptimizationCore.Interop library to managed
 * delegates and exposes them through ISolutionMethods. The constructor loads the library once
 * through the supplied LibraryLoader, looks up each export by name and turns each address into a
 * typed Cdecl delegate kept in a private field. Every public method then passes its arguments
 * unchanged to its field and returns what it returns. A native solution is made by Solution_Create
 * from a GCHandle to the managed object, and the pointer it returns is the first argument to every
 * other call, including the setters that hand managed callbacks to native code.
 */
using System;
using System.Runtime.InteropServices;

using InteropDotNet;

namespace Synoro.Core.Internal
{
/// <summary>
/// Keeps no per-solution state: the fourteen delegate fields serve all calls, and each native
/// solution is told apart only by the pointer passed in.
/// </summary>
internal class SolutionMethodsImplementation : ISolutionMethods
{
	// Create instance that owned by C++/native and bound to C# instance by handle
	// C#'s shadow object could delegate some methods call to native C++ object
	// Solution_Create(msolution)
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate IntPtr Solution_CreateDelegate(GCHandle managedHandle);
	/// <summary>
	/// Filled in the constructor, as is every delegate field below, so each wrapper works as soon
	/// as the instance exists.
	/// </summary>
	Solution_CreateDelegate Solution_CreateField;
	/// <summary>
	/// The GCHandle is marshaled by value as the structure that wraps its pointer-sized value, so
	/// the handle must stay allocated while the native object may use it; freeing it leaves native
	/// code with a dead handle.
	/// </summary>
	public IntPtr Solution_Create(GCHandle managedHandle)
	{
		// The returned address is the nativeObj value that every other method in this class
		// expects.
		return Solution_CreateField(managedHandle);
	}
	// Solution_IsIllegal
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	[return: MarshalAs(UnmanagedType.I1)]
	public delegate bool Solution_IsIllegalDelegate(IntPtr /*CSolution*/ nativeObj);
	Solution_IsIllegalDelegate Solution_IsIllegalField;
	public bool Solution_IsIllegal(IntPtr /*CSolution*/ nativeObj)
	{
		// Because of the I1 return marshaling, the native result is read as one byte and any
		// nonzero byte gives true; the default four-byte BOOL would also read bytes the native
		// side never set.
		return Solution_IsIllegalField(nativeObj);
	}
	// Solution_MarkIllegal
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_MarkIllegalDelegate(IntPtr /*CSolution*/ nativeObj);
	Solution_MarkIllegalDelegate Solution_MarkIllegalField;
	public void Solution_MarkIllegal(IntPtr /*CSolution*/ nativeObj)
	{
		Solution_MarkIllegalField(nativeObj);
	}
	// Solution_SetDestroyCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetDestroyCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGVoid cb);
	Solution_SetDestroyCallbackDelegate Solution_SetDestroyCallbackField;
	public void Solution_SetDestroyCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGVoid cb)
	{
		// The runtime gives native code a function pointer for cb but does not keep the delegate
		// alive, so the caller must hold a reference to cb for as long as native code may call it;
		// the same holds for every setter below.
		Solution_SetDestroyCallbackField(nativeObj, cb);
	}
	// Solution_SetGetValueCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetGetValueCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGRetDouble cb);
	Solution_SetGetValueCallbackDelegate Solution_SetGetValueCallbackField;
	public void Solution_SetGetValueCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGRetDouble cb)
	{
		// Solution_SetGetInvalidityCallback takes the same DGRetDouble type, so swapping the two
		// callbacks compiles without error; only the setter chosen decides which native slot gets
		// the delegate.
		Solution_SetGetValueCallbackField(nativeObj, cb);
	}
	// Solution_SetGetValueObjectiveCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetGetValueObjectiveCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGGetValueObjective cb);
	Solution_SetGetValueObjectiveCallbackDelegate Solution_SetGetValueObjectiveCallbackField;
	public void Solution_SetGetValueObjectiveCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGGetValueObjective cb)
	{
		// Differs from the value setter only in its callback type, DGGetValueObjective, whose
		// signature comes from CallbackDelegates.
		Solution_SetGetValueObjectiveCallbackField(nativeObj, cb);
	}
	// Solution_SetGetInvalidityCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetGetInvalidityCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGRetDouble cb);
	Solution_SetGetInvalidityCallbackDelegate Solution_SetGetInvalidityCallbackField;
	public void Solution_SetGetInvalidityCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGRetDouble cb)
	{
		Solution_SetGetInvalidityCallbackField(nativeObj, cb);
	}
	// Solution_SetComputeHashValueCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetComputeHashValueCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGRetUInt cb);
	Solution_SetComputeHashValueCallbackDelegate Solution_SetComputeHashValueCallbackField;
	public void Solution_SetComputeHashValueCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGRetUInt cb)
	{
		// The DGRetUInt callback's result is marshaled as an unsigned integer, so the managed side
		// must keep the signature that CallbackDelegates declares.
		Solution_SetComputeHashValueCallbackField(nativeObj, cb);
	}
	// Solution_SetCopyInternalCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetCopyInternalCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGCopySolution cb);
	Solution_SetCopyInternalCallbackDelegate Solution_SetCopyInternalCallbackField;
	public void Solution_SetCopyInternalCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGCopySolution cb)
	{
		Solution_SetCopyInternalCallbackField(nativeObj, cb);
	}
	// Solution_SetEqualsInternalCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetEqualsInternalCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGEqualsSolution cb);
	Solution_SetEqualsInternalCallbackDelegate Solution_SetEqualsInternalCallbackField;
	public void Solution_SetEqualsInternalCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGEqualsSolution cb)
	{
		Solution_SetEqualsInternalCallbackField(nativeObj, cb);
	}
	// Solution_SetHandleChangeInternalCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetHandleChangeInternalCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGHandleChangeObject cb);
	Solution_SetHandleChangeInternalCallbackDelegate Solution_SetHandleChangeInternalCallbackField;
	public void Solution_SetHandleChangeInternalCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGHandleChangeObject cb)
	{
		// Like every setter here, it returns nothing and SetLastError is false, so managed code
		// gets no sign of whether the native side kept the callback.
		Solution_SetHandleChangeInternalCallbackField(nativeObj, cb);
	}
	// Solution_SetToStringCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetToStringCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGToString cb);
	Solution_SetToStringCallbackDelegate Solution_SetToStringCallbackField;
	public void Solution_SetToStringCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGToString cb)
	{
		Solution_SetToStringCallbackField(nativeObj, cb);
	}
	// Solution_SetGetSerializedBytesCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetGetSerializedBytesCallbackDelegate(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGSerialize cb);
	Solution_SetGetSerializedBytesCallbackDelegate Solution_SetGetSerializedBytesCallbackField;
	public void Solution_SetGetSerializedBytesCallback(IntPtr /*CSolution*/ nativeObj, CallbackDelegates.DGSerialize cb)
	{
		Solution_SetGetSerializedBytesCallbackField(nativeObj, cb);
	}
	// Solution_SetFreeMemoryCallback
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = 0, BestFitMapping = false, ThrowOnUnmappableChar = false, SetLastError = false)]
	public delegate void Solution_SetFreeMemoryCallbackDelegate(IntPtr /*CSolution*/ mNativeSolution, CallbackDelegates.DGFreeMemory mFreeMemoryCallback);
	Solution_SetFreeMemoryCallbackDelegate Solution_SetFreeMemoryCallbackField;
	public void Solution_SetFreeMemoryCallback(IntPtr /*CSolution*/ mNativeSolution, CallbackDelegates.DGFreeMemory mFreeMemoryCallback)
	{
		// mNativeSolution plays the same role as nativeObj in the other setters; only the name
		// differs.
		Solution_SetFreeMemoryCallbackField(mNativeSolution, mFreeMemoryCallback);
	}
	//--------------------------------------------------------------------
	public SolutionMethodsImplementation(LibraryLoader loader)
	{
		// Reused for each lookup; each GetProcAddress result replaces the previous one before it
		// is converted.
		IntPtr methodPtr = IntPtr.Zero;
		// lib is the handle for every lookup below, and nothing in this class frees it; the
		// delegates depend on the library staying loaded because their addresses point into it.
		var lib = loader.LoadLibrary("OptimizationCore.Interop", null);

		// Solution_Create
		methodPtr = loader.GetProcAddress(lib, "Solution_Create");
		// GetDelegateForFunctionPointer builds a delegate that calls the address using the
		// convention and marshaling attributes of the delegate type. The export name string must
		// match exactly what the native library exports.
		Solution_CreateField = (Solution_CreateDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_CreateDelegate));
				
		// Solution_IsIllegal
		methodPtr = loader.GetProcAddress(lib, "Solution_IsIllegal");
		// Each step below repeats the same two-part pattern: look up the export by name, then wrap
		// it with the delegate type declared for it. A type that does not match the native
		// signature still compiles, but passes wrong arguments or reads wrong results when called.
		Solution_IsIllegalField = (Solution_IsIllegalDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_IsIllegalDelegate));
				
		// Solution_MarkIllegal
		methodPtr = loader.GetProcAddress(lib, "Solution_MarkIllegal");
		Solution_MarkIllegalField = (Solution_MarkIllegalDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_MarkIllegalDelegate));
				
		// Solution_SetDestroyCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetDestroyCallback");
		Solution_SetDestroyCallbackField = (Solution_SetDestroyCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetDestroyCallbackDelegate));
				
		// Solution_SetGetValueCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetGetValueCallback");
		Solution_SetGetValueCallbackField = (Solution_SetGetValueCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetGetValueCallbackDelegate));
				
		// Solution_SetGetValueObjectiveCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetGetValueObjectiveCallback");
		Solution_SetGetValueObjectiveCallbackField = (Solution_SetGetValueObjectiveCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetGetValueObjectiveCallbackDelegate));
				
		// Solution_SetGetInvalidityCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetGetInvalidityCallback");
		Solution_SetGetInvalidityCallbackField = (Solution_SetGetInvalidityCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetGetInvalidityCallbackDelegate));
				
		// Solution_SetComputeHashValueCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetComputeHashValueCallback");
		Solution_SetComputeHashValueCallbackField = (Solution_SetComputeHashValueCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetComputeHashValueCallbackDelegate));
				
		// Solution_SetCopyInternalCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetCopyInternalCallback");
		Solution_SetCopyInternalCallbackField = (Solution_SetCopyInternalCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetCopyInternalCallbackDelegate));
				
		// Solution_SetEqualsInternalCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetEqualsInternalCallback");
		Solution_SetEqualsInternalCallbackField = (Solution_SetEqualsInternalCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetEqualsInternalCallbackDelegate));
				
		// Solution_SetHandleChangeInternalCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetHandleChangeInternalCallback");
		Solution_SetHandleChangeInternalCallbackField = (Solution_SetHandleChangeInternalCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetHandleChangeInternalCallbackDelegate));
				
		// Solution_SetToStringCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetToStringCallback");
		Solution_SetToStringCallbackField = (Solution_SetToStringCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetToStringCallbackDelegate));
				
		// Solution_SetGetSerializedBytesCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetGetSerializedBytesCallback");
		Solution_SetGetSerializedBytesCallbackField = (Solution_SetGetSerializedBytesCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetGetSerializedBytesCallbackDelegate));
				
		// Solution_SetFreeMemoryCallback
		methodPtr = loader.GetProcAddress(lib, "Solution_SetFreeMemoryCallback");
		// This is the last of the fourteen assignments. A new native entry needs a delegate type,
		// a field, a wrapper and a lookup here, or its field stays null.
		Solution_SetFreeMemoryCallbackField = (Solution_SetFreeMemoryCallbackDelegate)Marshal.GetDelegateForFunctionPointer(methodPtr, typeof(Solution_SetFreeMemoryCallbackDelegate));
				
	}// END-BODY
}
}
