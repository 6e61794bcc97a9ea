// Stand-in for the Windows interop that CsWin32 generates (GENERIC_MAPPING); linked as source into the parts that lack it.
namespace Windows.Win32.Security
{
    internal struct GENERIC_MAPPING
    {
        internal uint GenericRead;
        internal uint GenericWrite;
        internal uint GenericExecute;
        internal uint GenericAll;
    }
}
