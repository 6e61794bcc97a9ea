/*
 * Mounts remote hosts as local filesystems, unmounts them, and reports these changes through the
 * Mounted and Unmounted events. A mount request goes through ConnectCallback.connect. For online
 * mode it builds a CBFS-backed filesystem, and for any other mode a cloud-files filesystem, then
 * hands it to a background mount action. Restore must be called to attach this controller and the
 * other listeners to the mount registry, and it reconnects saved sessions when session
 * serialization is enabled. Disconnects run as background unmount actions whose callback either
 * unpairs the host or does nothing, and disposing waits for every registered filesystem to
 * unmount.
 */
using Ch.Cyberduck.Core;
using Ch.Cyberduck.Core.TaskDialog;
using Ch.Renrinix.Mountainduck.Fs.Cbfs;
using callback.CBFSConnect;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using java.lang;
using Splat;
using System;
using System.Linq;
using System.Threading.Tasks;
using EnumSet = java.util.EnumSet;
using InterruptedException = java.lang.InterruptedException;
using ExecutionException = java.util.concurrent.ExecutionException;
using Iterator = java.util.Iterator;
using File = System.IO.File;
using Exception = java.lang.Exception;
using Long = java.lang.Long;
using ch.renrinix.mountainduck.windows.Services;
using ch.renrinix.mountainduck.nativity;
using Windows.Win32;
using Windows.Win32.UI.Controls;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.windows.Controller
{
    using Controller = ch.cyberduck.core.Controller;

    public class MountController : AppController, IMountService, ConnectCallback, FilesystemMountRegistry.Listener
    {
        public event EventHandler<Host> Mounted;
        public event EventHandler<Host> Unmounted;

        /// <summary>
        /// Reveal and OnDispose call FilesystemMountRegistry.get() again rather than reading this
        /// property.
        /// </summary>
        public FilesystemMountRegistry Backing { get; } = FilesystemMountRegistry.get();

        public override Logger Log { get; } = LogManager.getLogger("MountController");

        /// <summary>
        /// These listeners are attached only in Restore, and the session-serialization one only
        /// when "browser.serialize" is true.
        /// </summary>
        protected NotificationFilesystemMountRegistryListener FilesystemMountRegistryListener { get; } =
            new NotificationFilesystemMountRegistryListener();

        protected SessionSerializationFilesystemMountRegistryListener FilesystemSessionRegistryListener { get; } =
            new SessionSerializationFilesystemMountRegistryListener();

        protected SchedulerMountRegistryListener SchedulerRegistryListener { get; } =
            new SchedulerMountRegistryListener();

        private readonly AlertCallback alertCallback;
        private readonly IBookmarkService bookmarkService;
        private readonly Controller controller;
        private readonly IDialogService dialogService;
        public ICbfsIconService IconProvider { get; }

        public MountController(Controller controller, IBookmarkService bookmarkService,
            AlertCallback alertCallback, IDialogService dialogService, ICbfsIconService iconProvider)
        {
            this.controller = controller;
            this.bookmarkService = bookmarkService;
            this.alertCallback = alertCallback;
            this.dialogService = dialogService;
            IconProvider = iconProvider;
            // Subscribes to the static Ejected event, so a drive ejected from the system unmounts
            // its matching filesystem through DriveEjected.
            CBFSFilesystem.Ejected += DriveEjected;
        }

        public void Disconnect(Host bookmark, bool delete)
        {
            // A host with no registered filesystem has nothing to unmount, so it is unpaired in
            // the background even when delete is false.
            var fs = Backing.get(bookmark);
            if (null == fs)
            {
                controller.background(new UnpairBackgroundAction(bookmark));
            }
            else
            {
                Disconnect(fs, delete, false);
            }
        }

        /// <summary>
        /// With delete, the host is unpaired after the unmount completes; otherwise the callback
        /// does nothing. With await, the caller blocks until the unmount finishes, and interrupted
        /// or failed unmounts are only logged, not rethrown.
        /// </summary>
        public void Disconnect(Filesystem fs, bool delete, bool @await)
        {
            FilesystemUnmountBackgroundAction.Callback callback;
            if (delete)
            {
                callback = new UnpairUnmountBackgroundActionCallback(controller);
            }
            else
            {
                callback = new DisabledFilesystemUnmountBackgroundActionCallback();
            }

            // The returned future is what the await branch blocks on.
            var future = new FilesystemController(controller)
                .background(new FilesystemUnmountBackgroundAction(controller, fs, callback));
            if (@await)
            {
                try
                {
                    future.get();
                }
                catch (InterruptedException e)
                {
                    Log.error(string.Format("Failure disconnect {0}. {1}", fs, e.Message));
                }
                catch (ExecutionException e)
                {
                    Log.error(string.Format("Failure disconnect {0}. {1}", fs, e.Message));
                }
            }
        }

        public bool IsMounted(Host host)
        {
            var fs = Backing.get(host);
            // Any state other than closed counts as mounted, including busy.
            return null != fs && Filesystem.State.closed != fs.getMountStatus();
        }

        public void Mount(Host host)
        {
            ((ConnectCallback) this).connect(host);
        }

        /// <summary>
        /// The callback is wrapped so a null callback makes every reveal return false instead of
        /// failing.
        /// </summary>
        public void Mount(Host host, MountService.RevealCallback reveal)
        {
            ((ConnectCallback) this).connect(host, new DelegateRevealService(reveal));
        }

        public void Restore()
        {
            // This controller is registered first, so its Mounted and Unmounted events are wired
            // before any of the other listeners.
            Backing.addListener(this);
            Backing.addListener(FilesystemMountRegistryListener);
            if (Preferences.getBoolean("browser.serialize"))
            {
                Backing.addListener(FilesystemSessionRegistryListener);
            }

            Backing.addListener(SchedulerRegistryListener);
            // Two separate listeners are added, one for the context-menu service and one for the
            // file-icon service, each resolved from the Splat locator.
            Backing.addListener(new NativityFilesystemMountListener(Locator.Current.GetService<ContextMenuService>()));
            Backing.addListener(new NativityFilesystemMountListener(Locator.Current.GetService<FileIconService>()));
            if (Preferences.getBoolean("browser.serialize"))
            {
                // Sessions saved under the "Sessions" folder of the support directory are
                // reconnected once on startup.
                var sessions =
                    new BookmarkCollection(
                        LocalFactory.get(SupportDirectoryFinderFactory.get().find(),
                            "Sessions"), "session");
                sessions.load();
                Iterator iter = sessions.iterator();
                while (iter.hasNext())
                {
                    // Each saved session is matched by UUID against the current bookmarks, and
                    // sessions whose bookmark no longer exists are skipped. Reconnection uses a
                    // DisabledRevealService so that restoring opens no windows.
                    var bookmark = bookmarkService.Lookup(((Host) iter.next()).getUuid());
                    if (null != bookmark)
                    {
                        ((ConnectCallback) this).connect(bookmark, new ch.renrinix.mountainduck.service.DisabledRevealService());
                    }

                    // The entry is removed whether or not it was reconnected, and the collection
                    // is then cleared, so each saved session is restored at most once.
                    iter.remove();
                }

                sessions.clear();
            }
        }

        public void Reveal(Host host)
        {
            // Does nothing when the host has no registered filesystem.
            var fs = FilesystemMountRegistry.get().get(host);
            if (null != fs)
            {
                RevealServiceFactory.get().reveal(fs.getMountpoint());
            }
        }

        public void Terminal(Host bookmark)
        {
            // Runs on the thread pool so the caller is not blocked by the executable prompt or the
            // terminal launch.
            Task.Run(() => { ShowTerminal(bookmark); });
        }

        /// <summary>
        /// Only asks for consent and never disconnects anything itself. The list is a snapshot of
        /// the busy filesystems, and All stops at the first refusal, so later dialogs are not
        /// shown. With no busy filesystems, or with confirmation turned off, it returns true.
        /// </summary>
        public bool TryDisconnectAll()
        {
            return new JavaSet<Filesystem>(Backing.values())
                .Where(x => x.getMountStatus() == Filesystem.State.busy)
                .Select(x => x)
                .All(x =>
                {
                    if (Preferences.getBoolean("browser.disconnect.confirm"))
                    {
                        var result =
                            dialogService.Show(owner: default, allowDialogCancellation: true,
                                title: string.Format(
                                    LocalizableStrings.DisconnectFromP1,
                                    BookmarkNameProvider.toString(x.getHost())),
                                mainIcon: TaskDialogIcon.Blank, mainInstruction: LocalizableStrings.TheConnectionWillBeClosed,
                                content: null, expandedInfo: null, expandedByDefault: false,
                                commonButtons: TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON,
                                customButtons: null,
                                radioButtons: null,
                                commandLinks: new[] {LocalizableStrings.Disconnect},
                                showProgressBar: false, showMarqueeProgressBar: false,
                                footerIcon: TaskDialogIcon.Blank, footerText: null,
                                expandToFooter: false,
                                verificationText: null, verificationByDefault: false, callback: null, enableCallbackTimer: false);
                        // Only a result button value of 0 counts as agreement to disconnect this
                        // filesystem.
                        return (int) result.Button == 0;
                    }

                    return true;
                });
        }

        protected override void OnDispose(bool managed)
        {
            if (managed)
            {
                // Both listeners are removed first, so the unmounts below reach neither this
                // controller's events nor the session listener. The other listeners stay attached.
                // Each unmount is then awaited in turn, without unpairing.
                Backing.removeListener(FilesystemSessionRegistryListener);
                Backing.removeListener(this);
                foreach (var fs in new JavaSet<Filesystem>(FilesystemMountRegistry.get().values()))
                {
                    Disconnect(fs, false, true);
                }
            }
        }

        private void connect(Filesystem fs, RevealService reveal)
        {
            try
            {
                // A BackgroundException raised while scheduling the mount is shown to the user
                // through alertCallback instead of propagating.
                controller.background(new FilesystemMountBackgroundAction(controller, fs, reveal, alertCallback, this));
            }
            catch (BackgroundException e)
            {
                alertCallback.alert(fs.getHost(), e, new StringBuilder());
            }
        }

        void ConnectCallback.connect(Host bookmark)
        {
            ConnectCallback.__DefaultMethods.connect(this, bookmark);
        }

        void ConnectCallback.connect(Host host, RevealService reveal)
        {
            // The session pool and mode are derived from the host. If no IDriveService or
            // directory finder is registered in the locator, a new DriveService or the
            // CloudFilesDirectoryFinder singleton is used instead. Both filesystem kinds receive
            // this controller as their callback.
            var pool = new FilesystemSessionPool(host);
            var mode = ConnectMode.get(host);
            Filesystem fs = mode == ConnectMode.online
                ? new CBFSFilesystem(controller, host, pool, mode, IconProvider,
                    Locator.Current.GetService<Ch.Renrinix.Mountainduck.Core.Services.Interfaces.IDriveService>() ?? new Ch.Renrinix.Mountainduck.Core.Services.DriveService(), this)
                : new Ch.Renrinix.Mountainduck.Cloudfiles.CloudFilesFilesystem(controller, host, pool, Locator.Current.GetService<BackgroundStatusListener>(),
                    IconProvider, this, Locator.Current.GetService<Ch.Renrinix.Mountainduck.Cloudfiles.ICloudFilesDirectoryFinder>() ?? Ch.Renrinix.Mountainduck.Cloudfiles.CloudFilesDirectoryFinder.Instance);
            this.connect(fs, reveal);
        }

        void ConnectCallback.disconnect(Host bookmark)
        {
            ConnectCallback.__DefaultMethods.disconnect(this, bookmark);
        }

        /// <summary>
        /// Routes to the public Disconnect, which unpairs directly when nothing is mounted.
        /// </summary>
        void ConnectCallback.disconnect(Host bookmark, bool delete)
        {
            Disconnect(bookmark, delete);
        }

        /// <summary>
        /// Registry callbacks are forwarded as events that carry only the host.
        /// </summary>
        void FilesystemMountRegistry.Listener.mounted(Filesystem fs)
        {
            Mounted?.Invoke(this, fs.getHost());
        }

        void FilesystemMountRegistry.Listener.unmounted(Filesystem fs)
        {
            Unmounted?.Invoke(this, fs.getHost());
        }

        private void DriveEjected(object sender, Local e)
        {
            foreach (var fs in JavaSet<Filesystem>.Select(Backing.values()))
            {
                // The ejected drive is matched by mountpoint and unmounted without unpairing and
                // without waiting.
                if (e.equals(fs.getMountpoint()))
                {
                    Disconnect(fs, false, false);
                    return; // Drive is unique
                }
            }
        }

        private void ShowTerminal(Host bookmark)
        {
            // When the configured SSH terminal executable does not exist, the user is asked to
            // pick one, and the choice is stored in the "terminal.command.ssh" preference.
            if (!File.Exists(Preferences.getProperty("terminal.command.ssh")))
            {
                // The file dialog runs on another pool thread, and Result blocks until it closes.
                // If the user cancels, no terminal is opened.
                var selected = Task.Run(() =>
                {
                    // Prompt user for PuTTY executable location
                    var dialog = App.GetInstance<ISelectFileService>();
                    dialog.Filter = "PuTTY executable|*.exe";
                    dialog.FilterIndex = 1;
                    var result = dialog.ShowDialog();
                    if (result == true)
                    {
                        this.Preferences.setProperty("terminal.command.ssh", dialog.FileName);
                        return true;
                    }

                    // User canceled input
                    return false;
                }).Result;

                if (!selected)
                {
                    return;
                }
            }
            var fs = Backing.get(bookmark);
            try
            {
                Path workdir;
                // Without a mount, the working directory is the bookmark's default path when set,
                // or else the root, built from the path delimiter. With a mount, it is the
                // directory found by the filesystem's Home feature.
                if (null == fs)
                {
                    if (Utils.IsNotBlank(bookmark.getDefaultPath()))
                    {
                        workdir = new Path(bookmark.getDefaultPath(), EnumSet.of(Path.Type.directory));
                    }
                    else
                    {
                        workdir = new Path(char.ToString(Path.DELIMITER), EnumSet.of(Path.Type.directory));
                    }
                }
                else
                {
                    workdir = ((Home) fs.getFeature(typeof(Home))).find();
                }

                TerminalServiceFactory.get().open(bookmark, workdir);
            }
            catch (BackgroundException e)
            {
                // A failure to resolve the directory or to open the terminal is shown through
                // alertCallback.
                alertCallback.alert(bookmark, e, new StringBuilder());
            }
        }

        /// <summary>
        /// Adapts a RevealCallback delegate to RevealService. A null delegate makes every reveal
        /// return false, and the one-argument overload always asks for selection.
        /// </summary>
        private class DelegateRevealService : RevealService
        {
            private readonly MountService.RevealCallback _reveal;

            public DelegateRevealService(MountService.RevealCallback reveal)
            {
                _reveal = reveal;
            }

            public bool reveal(Local l, bool select)
            {
                if (_reveal == null)
                {
                    return false;
                }

                return _reveal(l, select);
            }

            public bool reveal(Local l)
            {
                return reveal(l, true);
            }
        }

        /// <summary>
        /// After the unmount finishes, schedules unpairing of that filesystem's host as another
        /// background action.
        /// </summary>
        private class UnpairUnmountBackgroundActionCallback : FilesystemUnmountBackgroundAction.Callback
        {
            private readonly Controller controller;

            public UnpairUnmountBackgroundActionCallback(Controller c)
            {
                controller = c;
            }

            public void done(Filesystem fs)
            {
                controller.background(new UnpairBackgroundAction(fs.getHost()));
            }
        }

        /// <summary>
        /// A no-op completion callback, used when a disconnect keeps the host paired.
        /// </summary>
        private class DisabledFilesystemUnmountBackgroundActionCallback : FilesystemUnmountBackgroundAction.Callback
        {
            public void done(Filesystem fs)
            {
            }
        }
    }
}
