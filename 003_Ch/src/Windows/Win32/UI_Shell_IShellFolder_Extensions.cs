/*
 * Adds ref, in and out overloads to the shell-folder interface methods that take raw pointers.
 * Each overload pins its by-reference arguments with fixed statements and passes their addresses
 * to the pointer-based method. The pins hold until that call returns, so values the callee writes
 * through those pointers land directly in the caller's variables. Arguments that are already
 * pointers, handles or plain values pass through untouched. The overloads keep no state and add no
 * call order beyond what the interface itself requires.
 */
using Windows.Win32.UI.Shell;
using Windows.Win32.UI.Shell.Common;
using Windows.Win32.System.Com;
using Windows.Win32.Foundation;
#nullable enable
namespace Windows.Win32
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.CsWin32", "0.2.138-beta+f3247a3e2a")]
    internal unsafe static class UI_Shell_IShellFolder_Extensions
    {
        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellFolder.ParseDisplayName(Windows.Win32.Foundation.HWND,Windows.Win32.System.Com.IBindCtx,Windows.Win32.Foundation.PWSTR,System.UInt32*,Windows.Win32.UI.Shell.Common.ITEMIDLIST**,System.UInt32*)" />.</summary>
        internal static void ParseDisplayName(this Windows.Win32.UI.Shell.IShellFolder @this, Windows.Win32.Foundation.HWND hwnd, Windows.Win32.System.Com.IBindCtx pbc, Windows.Win32.Foundation.PWSTR pszDisplayName, ref uint pchEaten, out Windows.Win32.UI.Shell.Common.ITEMIDLIST* ppidl, ref uint pdwAttributes)
        {
            // All three pins stay in place for the whole call, because the callee writes the
            // parsed length, the new item list pointer and the attribute flags through them;
            // pdwAttributes is ref, so the callee also sees the caller's initial value.
            fixed (uint* @pdwAttributesLocal = &pdwAttributes)
            fixed (Windows.Win32.UI.Shell.Common.ITEMIDLIST** @ppidlLocal = &ppidl)
            fixed (uint* @pchEatenLocal = &pchEaten)
                @this.ParseDisplayName(hwnd, pbc, pszDisplayName, @pchEatenLocal, @ppidlLocal, @pdwAttributesLocal);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellFolder.BindToObject(Windows.Win32.UI.Shell.Common.ITEMIDLIST*,Windows.Win32.System.Com.IBindCtx,System.Guid*,System.Void**)" />.</summary>
        internal static void BindToObject(this Windows.Win32.UI.Shell.IShellFolder @this, in Windows.Win32.UI.Shell.Common.ITEMIDLIST pidl, Windows.Win32.System.Com.IBindCtx pbc, in global::System.Guid riid, out object ppv)
        {
            // The address of the caller's pidl storage is passed, not a copy, which matters
            // because an item list continues past its first entry in the memory that follows it;
            // riid also goes by address.
            fixed (global::System.Guid* @riidLocal = &riid)
            fixed (Windows.Win32.UI.Shell.Common.ITEMIDLIST* @pidlLocal = &pidl)
                @this.BindToObject(@pidlLocal, pbc, @riidLocal, out ppv);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellFolder.BindToStorage(Windows.Win32.UI.Shell.Common.ITEMIDLIST*,Windows.Win32.System.Com.IBindCtx,System.Guid*,System.Void**)" />.</summary>
        internal static void BindToStorage(this Windows.Win32.UI.Shell.IShellFolder @this, in Windows.Win32.UI.Shell.Common.ITEMIDLIST pidl, Windows.Win32.System.Com.IBindCtx pbc, in global::System.Guid riid, out object ppv)
        {
            // Same pinning as BindToObject; only the called method differs, and the callee fills
            // ppv through its own out parameter.
            fixed (global::System.Guid* @riidLocal = &riid)
            fixed (Windows.Win32.UI.Shell.Common.ITEMIDLIST* @pidlLocal = &pidl)
                @this.BindToStorage(@pidlLocal, pbc, @riidLocal, out ppv);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellFolder.CompareIDs(Windows.Win32.Foundation.LPARAM,Windows.Win32.UI.Shell.Common.ITEMIDLIST*,Windows.Win32.UI.Shell.Common.ITEMIDLIST*)" />.</summary>
        internal static Windows.Win32.Foundation.HRESULT CompareIDs(this Windows.Win32.UI.Shell.IShellFolder @this, Windows.Win32.Foundation.LPARAM lParam, in Windows.Win32.UI.Shell.Common.ITEMIDLIST pidl1, in Windows.Win32.UI.Shell.Common.ITEMIDLIST pidl2)
        {
            // pidl2 and pidl1 are pinned in reverse order, which does not matter because both stay
            // fixed until the call returns; the returned HRESULT carries the order in its code.
            fixed (Windows.Win32.UI.Shell.Common.ITEMIDLIST* @pidl2Local = &pidl2)
            fixed (Windows.Win32.UI.Shell.Common.ITEMIDLIST* @pidl1Local = &pidl1)
                return @this.CompareIDs(lParam, @pidl1Local, @pidl2Local);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellFolder.CreateViewObject(Windows.Win32.Foundation.HWND,System.Guid*,System.Void**)" />.</summary>
        internal static void CreateViewObject(this Windows.Win32.UI.Shell.IShellFolder @this, Windows.Win32.Foundation.HWND hwndOwner, in global::System.Guid riid, out object ppv)
        {
            // Only riid needs pinning here: the owner window handle is passed by value, and ppv is
            // already an out parameter on the called method.
            fixed (global::System.Guid* @riidLocal = &riid)
                @this.CreateViewObject(hwndOwner, @riidLocal, out ppv);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellFolder.GetAttributesOf(System.UInt32,Windows.Win32.UI.Shell.Common.ITEMIDLIST**,System.UInt32*)" />.</summary>
        internal static void GetAttributesOf(this Windows.Win32.UI.Shell.IShellFolder @this, uint cidl, Windows.Win32.UI.Shell.Common.ITEMIDLIST** apidl, ref uint rgfInOut)
        {
            // rgfInOut is ref because the caller's flags go in and the callee writes back through
            // the same pinned address; apidl must point to cidl item pointers, so a cidl of 3
            // needs three entries.
            fixed (uint* @rgfInOutLocal = &rgfInOut)
                @this.GetAttributesOf(cidl, apidl, @rgfInOutLocal);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellFolder.GetUIObjectOf(Windows.Win32.Foundation.HWND,System.UInt32,Windows.Win32.UI.Shell.Common.ITEMIDLIST**,System.Guid*,System.UInt32*,System.Void**)" />.</summary>
        internal static void GetUIObjectOf(this Windows.Win32.UI.Shell.IShellFolder @this, Windows.Win32.Foundation.HWND hwndOwner, uint cidl, Windows.Win32.UI.Shell.Common.ITEMIDLIST** apidl, in global::System.Guid riid, ref uint rgfReserved, out object ppv)
        {
            // rgfReserved is pinned only so its address can be passed; apidl and cidl go through
            // as in GetAttributesOf, and the interface requested by riid comes back in ppv.
            fixed (uint* @rgfReservedLocal = &rgfReserved)
            fixed (global::System.Guid* @riidLocal = &riid)
                @this.GetUIObjectOf(hwndOwner, cidl, apidl, @riidLocal, @rgfReservedLocal, out ppv);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellFolder.GetDisplayNameOf(Windows.Win32.UI.Shell.Common.ITEMIDLIST*,Windows.Win32.UI.Shell.SHGDNF,Windows.Win32.UI.Shell.Common.STRRET*)" />.</summary>
        internal static void GetDisplayNameOf(this Windows.Win32.UI.Shell.IShellFolder @this, in Windows.Win32.UI.Shell.Common.ITEMIDLIST pidl, Windows.Win32.UI.Shell.SHGDNF uFlags, out Windows.Win32.UI.Shell.Common.STRRET pName)
        {
            // The STRRET the callee fills is the caller's pName itself, so its contents are set
            // once this returns; pidl is passed by address as in BindToObject.
            fixed (Windows.Win32.UI.Shell.Common.STRRET* @pNameLocal = &pName)
            fixed (Windows.Win32.UI.Shell.Common.ITEMIDLIST* @pidlLocal = &pidl)
                @this.GetDisplayNameOf(@pidlLocal, uFlags, @pNameLocal);
        }

        /// <summary>An overload for <see cref="M:Windows.Win32.UI.Shell.IShellFolder.SetNameOf(Windows.Win32.Foundation.HWND,Windows.Win32.UI.Shell.Common.ITEMIDLIST*,Windows.Win32.Foundation.PCWSTR,Windows.Win32.UI.Shell.SHGDNF,Windows.Win32.UI.Shell.Common.ITEMIDLIST**)" />.</summary>
        internal static void SetNameOf(this Windows.Win32.UI.Shell.IShellFolder @this, Windows.Win32.Foundation.HWND hwnd, in Windows.Win32.UI.Shell.Common.ITEMIDLIST pidl, string pszName, Windows.Win32.UI.Shell.SHGDNF uFlags, Windows.Win32.UI.Shell.Common.ITEMIDLIST** ppidlOut)
        {
            // Pinning a string yields a pointer to its first character, and the runtime keeps a
            // terminating null after the last one, so the text can pass as a wide C string; a null
            // pszName yields a null pointer, and ppidlOut goes through unchanged.
            fixed (char* @pszNameLocalPtr = pszName)
            fixed (Windows.Win32.UI.Shell.Common.ITEMIDLIST* @pidlLocal = &pidl)
                @this.SetNameOf(hwnd, @pidlLocal, @pszNameLocalPtr, uFlags, ppidlOut);
        }
    }
}
