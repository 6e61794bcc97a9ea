// Stand-in for the Windows interop that CsWin32 generates (ISearchCatalogManager, with the slots before GetCrawlScopeManager kept in order); linked as source.
namespace Windows.Win32.System.Search
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("AB310581-AC80-11D1-8DF3-00C04FB6EF50")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISearchCatalogManager
    {
        void _1(); void _2(); void _3(); void _4(); void _5(); void _6(); void _7(); void _8(); void _9(); void _10(); void _11(); void _12(); void _13();
        void _14(); void _15(); void _16(); void _17(); void _18(); void _19(); void _20(); void _21(); void _22(); void _23(); void _24(); void _25();
        void GetCrawlScopeManager(out ISearchCrawlScopeManager manager);
    }
}
