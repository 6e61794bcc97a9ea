// Stand-in for the Windows interop that CsWin32 generates (the friendly overloads of IConnectionPointContainer); linked as source into the parts that lack it.
namespace Windows.Win32
{
    internal static unsafe class System_Com_IConnectionPointContainer_Extensions
    {
        internal static void FindConnectionPoint(this global::Windows.Win32.System.Com.IConnectionPointContainer @this, in global::System.Guid riid, out global::Windows.Win32.System.Com.IConnectionPoint ppCP)
        {
            fixed (global::System.Guid* riidLocal = &riid)
                @this.FindConnectionPoint(riidLocal, out ppCP);
        }
    }
}
