// Stand-in for the Windows interop that CsWin32 generates (ISearchCrawlScopeManager, slots kept in order); linked as source.
namespace Windows.Win32.System.Search
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("AB310581-AC80-11D1-8DF3-00C04FB6EF55")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISearchCrawlScopeManager
    {
        void AddDefaultScopeRule([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.Bool)] bool include, uint followFlags);
        /// <summary>
        /// These placeholders only hold vtable positions; unlike the real methods in those slots,
        /// they take no arguments and must not be called.
        /// </summary>
        void _2(); void _3(); void _4(); void _5(); void _6(); void _7(); void _8(); void _9(); void _10(); void _11(); void _12(); void _13();
        void SaveAll();
        void _15();
        void RemoveDefaultScopeRule([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url);
    }
}
