/*
 * Shows WPF windows above a native owner window given as a handle, either modeless or modal.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace ch.renrinix.mountainduck.windows.Extensions
{
    public static class WindowExtensions
    {
        public static void ShowWithOwner(this Window window, IntPtr? owner)
        {
            SetOwner(window, owner);
            window.Show();
            window.Activate();
        }

        /// <summary>
        /// Blocks until the window closes; the task is already complete when it is returned.
        /// </summary>
        public static Task<bool?> ShowWithOwnerDialog(this Window window, IntPtr? owner)
        {
            SetOwner(window, owner);
            return Task.FromResult(window.ShowDialog());
        }

        private static void SetOwner(Window window, IntPtr? owner)
        {
            // A null or zero handle leaves the window without an owner.
            if (owner is IntPtr handle && handle != IntPtr.Zero)
            {
                new WindowInteropHelper(window).Owner = handle;
            }
        }
    }
}
