// Stand-in for the Windows interop that CsWin32 generates (SECURITY_LOGON_SESSION_DATA); linked as source into the parts that lack it.
namespace Windows.Win32.Security.Authentication.Identity
{
    internal struct SECURITY_LOGON_SESSION_DATA
    {
        internal uint Size;
        internal Foundation.LUID LogonId;
    }
}
