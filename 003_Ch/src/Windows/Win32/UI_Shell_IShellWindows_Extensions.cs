/*
 * Adds out overloads to the shell-window registry interface, pinning each out integer so the
 * pointer-based method can write the cookie or window handle straight into the caller's variable.
 */
using Windows.Win32.UI.Shell;
#nullable enable
namespace Windows.Win32
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.2.138-beta+f3247a3e2a")]
    internal unsafe static class UI_Shell_IShellWindows_Extensions
    {
        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellWindows.Register(System.Object,System.Int32,System.Int32,System.Int32*)" />.</summary>
        internal static void Register(this Windows.Win32.UI.Shell.IShellWindows @this, object pid, int hwnd, int swClass, out int plCookie)
        {
            // plCookie is the only pinned value; pid, hwnd and swClass pass by value.
            fixed (int* @plCookieLocal = &plCookie)
                @this.Register(pid, hwnd, swClass, @plCookieLocal);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellWindows.RegisterPending(System.Int32,System.Object*,System.Object*,System.Int32,System.Int32*)" />.</summary>
        internal static void RegisterPending(this Windows.Win32.UI.Shell.IShellWindows @this, int lThreadId, in object pvarloc, in object pvarlocRoot, int swClass, out int plCookie)
        {
            // The location objects already go by in reference to the called method, so only the
            // cookie needs a pointer.
            fixed (int* @plCookieLocal = &plCookie)
                @this.RegisterPending(lThreadId, in pvarloc, in pvarlocRoot, swClass, @plCookieLocal);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellWindows.FindWindowSW(System.Object*,System.Object*,System.Int32,System.Int32*,System.Int32)" />.</summary>
        internal static object FindWindowSW(this Windows.Win32.UI.Shell.IShellWindows @this, in object pvarLoc, in object pvarLocRoot, int swClass, out int phwnd, int swfwOptions)
        {
            // The found object is returned from inside the fixed block, and the pin on phwnd is
            // released as the method returns.
            fixed (int* @phwndLocal = &phwnd)
                return @this.FindWindowSW(in pvarLoc, in pvarLocRoot, swClass, @phwndLocal, swfwOptions);
        }
    }
}
