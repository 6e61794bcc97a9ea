// Stand-in for the Windows interop that CsWin32 generates (ISearchManager, with the slots before GetCatalog kept in order); linked as source.
namespace Windows.Win32.System.Search
{
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("AB310581-AC80-11D1-8DF3-00C04FB6EF69")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISearchManager
    {
        void GetIndexerVersionStr(out global::System.IntPtr version);
        void GetIndexerVersion(out uint major, out uint minor);
        void GetParameter(global::System.IntPtr name, out global::System.IntPtr value);
        void SetParameter(global::System.IntPtr name, global::System.IntPtr value);
        void get_ProxyName(out global::System.IntPtr name);
        void get_BypassList(out global::System.IntPtr list);
        void SetProxy(int usage, int local, uint port, global::System.IntPtr proxy, global::System.IntPtr bypass);
        /// <summary>
        /// The real interface goes on past GetCatalog; its later methods are not declared here, so
        /// they cannot be called.
        /// </summary>
        void GetCatalog([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPWStr)] string catalog, out ISearchCatalogManager manager);
    }
}
