/*
 * Owns a buffer returned by LSA and frees it with LsaFreeReturnBuffer when ownsHandle is true. A
 * zero handle counts as invalid, so no free is attempted for it.
 */
using System;
using System.Runtime.InteropServices;

namespace Windows.Win32;

/// <inheritdoc />
internal class LsaFreeReturnBufferHandle : SafeHandle
{
    public LsaFreeReturnBufferHandle(bool ownsHandle)
        : base(IntPtr.Zero, ownsHandle) { }

    /// <inheritdoc/>
    public override bool IsInvalid => handle == IntPtr.Zero;

    /// <inheritdoc cref="LsaFreeReturnBufferHandle(bool)"/>
    public LsaFreeReturnBufferHandle(nint handle, bool ownsHandle)
        : this(ownsHandle)
    {
        // The base constructor stores zero, so the real pointer is set afterwards.
        this.SetHandle(handle);
    }

    /// <inheritdoc />
    protected unsafe override bool ReleaseHandle() => PInvoke.LsaFreeReturnBuffer(handle.ToPointer()) == Windows.Win32.Foundation.NTSTATUS.STATUS_SUCCESS;
}
