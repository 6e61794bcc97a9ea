// Stand-in for the Windows interop that CsWin32 generates (LUID_AND_ATTRIBUTES); linked as source into the parts that lack it.
namespace Windows.Win32.Security
{
    internal struct LUID_AND_ATTRIBUTES
    {
        internal Foundation.LUID Luid;
        internal uint Attributes;
    }
}
