// Stand-in for the Windows interop that CsWin32 generates (SHFOLDERCUSTOMSETTINGS); linked as source.
namespace Windows.Win32.UI.Shell
{
    internal unsafe struct SHFOLDERCUSTOMSETTINGS
    {
        internal uint dwSize;
        internal uint dwMask;
        internal global::System.Guid* pvid;
        internal Foundation.PWSTR pszWebViewTemplate;
        internal uint cchWebViewTemplate;
        internal Foundation.PWSTR pszWebViewTemplateVersion;
        internal Foundation.PWSTR pszInfoTip;
        internal uint cchInfoTip;
        internal global::System.Guid* pclsid;
        internal uint dwFlags;
        internal Foundation.PWSTR pszIconFile;
        internal uint cchIconFile;
        internal int iIconIndex;
        internal Foundation.PWSTR pszLogo;
        internal uint cchLogo;
    }
}
