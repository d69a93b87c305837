/*
 * Stores a GCHandle as a raw pointer inside native structs: CopyHandle allocates a second handle
 * to the same target, and ReleaseHandle frees one and nulls the field, so each copy is released
 * separately.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct GcHandleWrapper
{
    private unsafe void* m_handle;

    public static unsafe void CopyHandle(GcHandleWrapper* pTarget, GcHandleWrapper* pSource)
    {
        GCHandle source = GCHandle.FromIntPtr(new IntPtr(pSource->m_handle));
        IntPtr copy = GCHandle.ToIntPtr(GCHandle.Alloc(source.Target));
        pTarget->m_handle = copy.ToPointer();
    }

    public static unsafe void ReleaseHandle(GcHandleWrapper* pHandle)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(pHandle->m_handle));
        handle.Free();
        pHandle->m_handle = null;
    }
}
