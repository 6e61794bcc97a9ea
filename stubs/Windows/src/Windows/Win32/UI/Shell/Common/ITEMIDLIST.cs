// Stand-in for the Windows interop that CsWin32 generates (ITEMIDLIST, only ever reached through a pointer); linked as source into the parts that lack it.
namespace Windows.Win32.UI.Shell.Common
{
    internal struct ITEMIDLIST
    {
    }
}
