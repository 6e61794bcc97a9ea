/*
 * Shows the create-vault dialog for a chosen folder on a mounted filesystem. Once the user
 * confirms, it starts a background worker that creates the vault with the entered name, the
 * passphrase and an optional region. withWindow stores a parent window handle that later dialogs
 * use as their owner, so it has to be called before create for the dialog to be owned. Calls from
 * other threads are first marshalled to the WPF dispatcher.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.features;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.vault;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.Extensions;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.ViewModels;
using ch.renrinix.mountainduck.windows.Views;
using java.lang;
using java.util;
using Enum = System.Enum;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// Supports creating a vault on bi-directional drives.
    /// </summary>
    public class VaultController : VaultService, WindowAwareService
    {
        private IntPtr? windowParent;

        /// <summary>
        /// Handles arrive boxed as Java Integer or Long; any other object leaves the previous
        /// handle unchanged.
        /// </summary>
        void WindowAwareService.withWindow(object window)
        {
            if (window is Integer hwnd)
            {
                windowParent = new IntPtr(hwnd.intValue());
            }
            else if (window is Long hwnd64)
            {
                windowParent = new IntPtr(hwnd64.longValue());
            }
        }

        public void create(ch.cyberduck.core.Controller controller, Filesystem fs, Path selected, Callback callback)
        {
            // Dispatcher.Invoke blocks the calling thread until the re-entered call has returned
            // on the UI thread.
            if (System.Threading.Thread.CurrentThread != System.Windows.Application.Current.Dispatcher.Thread)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() => create(controller,fs,selected, callback));

                return;
            }
            // Show the create vault UI and the create the directory.
            var createVaultWindow = new CreateVaultWindow();
            var context = (NewVaultViewModel) createVaultWindow.DataContext;
            Location location = (Location) fs.getFeature(typeof(Location));
            context.JavaRegions.Source = location?.getLocations() ?? java.util.Collections.emptySet();
            // Regions are offered only when the filesystem reports at least one location and the
            // vault goes directly into the root.
            context.UseRegions = context.JavaRegions.Count > 0 && selected.isRoot();
            context.Regions.Reset();
            if (context.UseRegions)
            {
                Location.Name def = location?.getDefault() ?? Location.unknown;
                // Starting from an empty SelectedRegion, the first region is chosen unless one
                // equals the default. For example, with regions a, b, c and default b the choice
                // ends as b; with no match it stays a.
                foreach (var region in context.JavaRegions)
                {
                    if (context.SelectedRegion == null)
                    {
                        context.SelectedRegion = region;
                    }

                    if (def.equals(region))
                    {
                        context.SelectedRegion = region;
                    }
                }
            }
            // The continuation runs only if the dialog task completed without fault or
            // cancellation, and it acts only on a true result, so closing or cancelling the dialog
            // creates nothing.
            createVaultWindow.ShowWithOwnerDialog(windowParent)
                .ContinueWith(task =>
                    {
                        if (task.Result == true)
                        {
                            var folder = new Path(selected, context.Name,
                                EnumSet.of(AbstractPath.Type.directory));
                            var credentials = new VaultCredentials(context.Passphrase);
                            credentials.setSaved(false);
                            controller.background(new WorkerBackgroundAction(controller, fs.getPool(),
                                new FilesystemCreateVaultWorker(fs.getOperations(),
                                    context.UseRegions ? context.SelectedRegion.getIdentifier() : null,
                                    credentials,
                                    VaultFactory.get(
                                        folder,
                                        new HostPreferences(fs.getHost()).getProperty("cryptomator.vault.masterkey.filename"),
                                        new HostPreferences(fs.getHost()).getProperty("cryptomator.vault.config.filename"),
                                        System.Text.Encoding.UTF8.GetBytes(
                                            new HostPreferences(fs.getHost()).getProperty("cryptomator.vault.pepper"))),
                                    callback)));
                        }
                    }
                    , System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
        }
    }
}
