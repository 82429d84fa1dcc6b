/*
 * Allocates a normal GCHandle to itself on construction, so the object stays alive and Handle
 * gives native code a pointer to it until FreeHandle releases that handle. Calling FreeHandle a
 * second time throws InvalidOperationException.
 */
using System;
using System.Runtime.InteropServices;

namespace Synoro.Core.Internal
{
    #region ManagedException
    public class ManagedException
    {
        GCHandle mHandle;

        public System.Exception InnerException { get; set; }

        public IntPtr Handle
        {
            get { return GCHandle.ToIntPtr(mHandle); }
        }

        public ManagedException()
        {
            mHandle = GCHandle.Alloc(this);
        }

        public void FreeHandle()
        {
            mHandle.Free();
        }
    }
    #endregion ManagedException
}
