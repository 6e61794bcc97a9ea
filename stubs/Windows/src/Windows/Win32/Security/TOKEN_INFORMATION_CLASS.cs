// Stand-in for the Windows interop that CsWin32 generates (TOKEN_INFORMATION_CLASS); linked as source into the parts that lack it.
namespace Windows.Win32.Security
{
    internal enum TOKEN_INFORMATION_CLASS
    {
        TokenUser = 1,
        TokenGroups = 2,
        TokenPrivileges = 3,
        TokenStatistics = 10,
    }
}
