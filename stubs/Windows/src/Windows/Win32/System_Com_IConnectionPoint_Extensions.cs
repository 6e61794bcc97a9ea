// Stand-in for the Windows interop that CsWin32 generates (the friendly overloads of IConnectionPoint); linked as source into the parts that lack it.
namespace Windows.Win32
{
    internal static unsafe class System_Com_IConnectionPoint_Extensions
    {
        internal static void Advise(this global::Windows.Win32.System.Com.IConnectionPoint @this, object pUnkSink, out uint pdwCookie)
        {
            fixed (uint* pdwCookieLocal = &pdwCookie)
                @this.Advise(pUnkSink, pdwCookieLocal);
        }
    }
}
