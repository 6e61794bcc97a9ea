/*
 * Holds the session data buffer from LsaGetLogonSessionData, which the base class frees.
 */
namespace Windows.Win32;

/// <inheritdoc />
internal class SafeSecurityLogonSessionData : LsaFreeReturnBufferHandle
{
    /// <inheritdoc />
    public SafeSecurityLogonSessionData(bool ownsHandle)
        : base(ownsHandle) { }

    /// <inheritdoc cref="SafeSecurityLogonSessionData(bool)"/>
    public SafeSecurityLogonSessionData(nint handle, bool ownsHandle)
        : this(ownsHandle)
    {
        // The native pointer is adopted after base construction.
        this.SetHandle(handle);
    }
}
