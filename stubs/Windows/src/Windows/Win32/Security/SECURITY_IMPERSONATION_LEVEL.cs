// Stand-in for the Windows interop that CsWin32 generates (SECURITY_IMPERSONATION_LEVEL); linked as source into the parts that lack it.
namespace Windows.Win32.Security
{
    internal enum SECURITY_IMPERSONATION_LEVEL
    {
        SecurityAnonymous = 0,
        SecurityIdentification = 1,
        SecurityImpersonation = 2,
        SecurityDelegation = 3,
    }
}
