// Stand-in for the Windows interop that CsWin32 generates (the Windows Search manager coclass); linked as source.
namespace Windows.Win32.System.Search
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("7D096C5F-AC08-4F1F-BEB7-5C22C517CE39")]
    internal class CSearchManager
    {
    }
}
