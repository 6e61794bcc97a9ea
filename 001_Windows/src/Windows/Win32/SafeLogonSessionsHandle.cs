/*
 * Holds the LUID array that LsaEnumerateLogonSessions allocates. The handle does not store the
 * element count, which comes back separately from that call, and LogonSessions only reinterprets
 * the raw handle as a PLUID.
 */
using Windows.Win32.Foundation;

namespace Windows.Win32;

/// <inheritdoc />
internal class SafeLogonSessionsHandle : LsaFreeReturnBufferHandle
{
    /// <inheritdoc />
    public SafeLogonSessionsHandle(bool ownsHandle)
        : base(ownsHandle) { }

    /// <summary>
    /// Gets the logon sessions.
    /// </summary>
    public unsafe PLUID LogonSessions => new((LUID*)this.handle);

    /// <inheritdoc cref="SafeLogonSessionsHandle(bool)"/>
    public SafeLogonSessionsHandle(nint handle, bool ownsHandle)
        : this(ownsHandle)
    {
        // The native pointer is adopted here, and from then on its release belongs to this handle.
        this.SetHandle(handle);
    }
}
