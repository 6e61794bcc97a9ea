/*
 * Keeps the tray menu's sync entry and the tray icon animation in step with background sync work.
 * Background callbacks report indexer, transfer and queue status. UpdateSyncStatus takes a
 * registry snapshot into the shared status field. RefreshUI then runs on the dispatcher and
 * updates the header, images and pause/resume action, and rebuilds the submenu while the menu item
 * is visible. Queue status starts or stops a timer that cycles ten tray frames. Mount events
 * refresh the set of filesystems that Pause, Resume and clearing history act on. Nested helpers
 * adapt Java collections to foreach and batch list change notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using ch.cyberduck.core;
using ch.cyberduck.core.formatter;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.transfer;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.indexer;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.history;
using ch.renrinix.mountainduck.sync.queue;
using ch.renrinix.mountainduck.windows.Controls;
using ch.renrinix.mountainduck.windows.Events;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.Utilities;
using Ch.Cyberduck.Core.Refresh.Services;
using Hardcodet.Wpf.TaskbarNotification;
using org.apache.logging.log4j;
using Splat;
using Application = ch.cyberduck.core.local.Application;
using Command = ch.renrinix.mountainduck.windows.Controls.Command;
using HistoryItem = ch.renrinix.mountainduck.sync.history.FileHistory.Item;

namespace ch.renrinix.mountainduck.windows.Controller
{
    /// <summary>
    /// Registered as a BackgroundStatusListener, so its three refresh overloads are the entry
    /// points from background sync work; everything else is driven by menu events, mount events and
    /// the two rate-limited callbacks.
    /// </summary>
    public class SyncController : AppController, BackgroundStatusListener
    {
        /// <summary>
        /// Always the first submenu entry; UpdateStatus(Sync) swaps its header and command between
        /// pause and resume. StaysOpenOnClick keeps the menu open after a click, so the new state
        /// shows without reopening it.
        /// </summary>
        private readonly MenuItem actionMenuItem = new MenuItem
        {
            Header = DiskStrings.PauseSync,
            StaysOpenOnClick = true
        };

        private readonly ApplicationFinder applicationFinder;
        /// <summary>
        /// Disabled at the start of every history rebuild and enabled again only once at least one
        /// history entry has been added.
        /// </summary>
        private readonly MenuItem clearSyncHistoryMenuItem = new MenuItem
        {
            Header = LocalizableStrings.ClearMenu,
            StaysOpenOnClick = true
        };

        /// <summary>
        /// Ten animation frames, index 0 to 9, loaded by SetIcons from resources app-0 to app-9 and
        /// shown by the timer created in Start.
        /// </summary>
        private readonly Icon[] icons;
        private readonly Command pauseAction;
        private readonly PlatformColorProvider platformColorProvider;
        private readonly ch.cyberduck.core.preferences.Preferences preferences;
        private readonly Command resumeAction;
        /// <summary>
        /// Filesystems currently mounted. Its source is replaced from the registry on every mount
        /// and unmount. Pause, Resume, clearing history and the queue status check all iterate it.
        /// </summary>
        private readonly JavaSet<Filesystem> mountSet = new JavaSet<Filesystem>(null);
        private readonly MenuItem recentFilesMenuItem = new MenuItem
        {
            Header = DiskStrings.RecentFiles,
            IsEnabled = false
        };

        /// <summary>
        /// One command shared by every history and queue entry; the parameter is the entry's local
        /// file, handed to the reveal service.
        /// </summary>
        private readonly ICommand revealCommand = new Command<Local>(local =>
        {
            ch.cyberduck.core.local.RevealServiceFactory.get().reveal(local);
        });

        /// <summary>
        /// Holds the most recent transfer progress until RefreshUI consumes it; storing new
        /// progress triggers a repaint through uiUpdater.
        /// </summary>
        private readonly SyncState state;
        private readonly SyncStateContent stateContent = new SyncStateContent();
        private readonly MenuItem syncInProgressMenuItem = new MenuItem
        {
            Header = DiskStrings.SyncInProgress,
            IsEnabled = false
        };

        private readonly MenuItem syncMenuItem = new MenuItem
        {
            Padding = new Thickness(0)
        };

        private readonly System.Windows.Controls.Image syncMenuItemImage = new System.Windows.Controls.Image
        {
            Width = 16
        };

        /// <summary>
        /// ItemsSource of syncMenuItem; BuildSubMenu clears and refills it as a whole on each
        /// rebuild.
        /// </summary>
        private readonly SyncList syncSubMenuItems = new SyncList();

        /// <summary>
        /// Wraps RefreshUI with the same delay preference as updateSyncStatus; every repaint
        /// request in this class goes through it.
        /// </summary>
        private readonly RateLimit uiUpdater;

        /// <summary>
        /// Wraps UpdateSyncStatus, which re-reads the registry snapshot and then requests a
        /// repaint.
        /// </summary>
        private readonly RateLimit updateSyncStatus;
        private Icon idleIcon;
        /// <summary>
        /// Sync state seen by the previous UpdateStatus call; the images, headers and action are
        /// redone only when the new state differs from it.
        /// </summary>
        private FilesystemMountRegistry.Status.Sync lastSyncState;

        /// <summary>
        /// Follows the sync item's IsVisible; RefreshUI does nothing while it is false, so a closed
        /// menu costs no rebuilds.
        /// </summary>
        private bool menuVisible;
        private Icon pauseIcon;
        /// <summary>
        /// Latest registry snapshot; null until UpdateSyncStatus first runs, and RefreshUI then
        /// asks for one instead of painting.
        /// </summary>
        private FilesystemMountRegistry.Status status;
        /// <summary>
        /// Looked up from the item's template on the first submenu open and kept afterwards.
        /// </summary>
        private Popup syncMenuItemPopup;
        /// <summary>
        /// Non-null exactly while the tray animation runs; Start creates it only when null and Stop
        /// disposes it and resets it to null.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Wires the sync menu item and its handlers, loads the icons and builds the two
        /// rate-limited callbacks. Mount and unmount handlers are attached later in OnEnable.
        /// </summary>
        public SyncController(PlatformColorProvider platformColorProvider, ch.cyberduck.core.preferences.Preferences preferences, ApplicationFinder applicationFinder, IMountService mountService, WpfIconProvider imageSourceProvider, IconIconProvider iconProvider, TaskbarIcon taskbarIcon)
        {
            this.platformColorProvider = platformColorProvider;
            this.preferences = preferences;
            this.applicationFinder = applicationFinder;
            MountService = mountService;
            ImageSourceProvider = imageSourceProvider;
            IconProvider = iconProvider;
            TaskbarIcon = taskbarIcon;

            syncMenuItem.Icon = syncMenuItemImage;
            syncMenuItem.Header = stateContent;
            syncMenuItem.SubmenuOpened += SyncMenuItem_SubmenuOpened;
            syncMenuItem.ItemsSource = syncSubMenuItems;
            syncMenuItem.IsVisibleChanged += SyncMenuItem_IsVisibleChanged;

            clearSyncHistoryMenuItem.Click += ClearSyncHistoryMenuItem_Click;
            // The array has to exist before SetIcons, which disposes and refills each slot.
            icons = new Icon[10];
            SetIcons();
            resumeAction = new Command(Resume);
            pauseAction = new Command(Pause);
            platformColorProvider.PlatformColorChanged += PlatformColorProvider_PlatformColorChanged;
            // Both limiters read the same preference, so status reads and repaints share one
            // delay.
            updateSyncStatus = new RateLimit(UpdateSyncStatus, preferences.getInteger("menu.sync.update.delay.ms"));
            uiUpdater = new RateLimit(RefreshUI, preferences.getInteger("menu.sync.update.delay.ms"));
            // Must follow uiUpdater's assignment: the method-group delegate is bound to the
            // instance at this point and would throw if uiUpdater were still null.
            state = new SyncState(uiUpdater.Invoke);
        }

        public override Logger Log { get; } = LogManager.getLogger(typeof(SyncController).AssemblyQualifiedName);

        public FilesystemMountRegistry Backing { get; } = FilesystemMountRegistry.get();
        /// <summary>
        /// Resolved through Splat's locator on every read; true when the sync option list offers
        /// the selective connect mode.
        /// </summary>
        public bool IsAvailable => Locator.Current.GetService<SyncOptionListProvider>().HasMode(fs.ConnectMode.selective);

        public IMountService MountService { get; }
        public WpfIconProvider ImageSourceProvider { get; }
        public IconIconProvider IconProvider { get; }
        public TaskbarIcon TaskbarIcon { get; }

        /// <summary>
        /// The indexer status value itself is ignored; any change only schedules a fresh registry
        /// snapshot.
        /// </summary>
        void BackgroundStatusListener.refresh(DirectoryIndexer.Status status)
        {
            updateSyncStatus.Invoke();
        }

        /// <summary>
        /// The progress is stored and a repaint scheduled; RefreshUI later puts its text on the
        /// in-progress header.
        /// </summary>
        void BackgroundStatusListener.refresh(TransferProgress progress)
        {
            state.UpdateProgress(progress);
        }

        void BackgroundStatusListener.refresh(SyncQueue.Status status)
        {
            // Every mount's queue reports here: the tray keeps animating while any of them runs.
            foreach (var mount in mountSet)
                if (mount.getQueue()?.getStatus() == SyncQueue.Status.running)
                    status = SyncQueue.Status.running;
            // Example: one mount reports paused while another mount's queue is still running;
            // status becomes running, so the animation keeps going. Only when no queue runs does
            // the reported status pick the pause or idle icon.
            UpdateTrayIcon(status);
            updateSyncStatus.Invoke();
        }

        /// <summary>
        /// Detaches the color and mount handlers and stops the animation. Stop with stopped falls
        /// into the default case, so the idle icon is left in the tray.
        /// </summary>
        protected override void OnDispose(bool @managed)
        {
            base.OnDispose(managed);
            platformColorProvider.PlatformColorChanged -= PlatformColorProvider_PlatformColorChanged;
            MountService.Mounted -= MountService_Mounted;
            MountService.Unmounted -= MountService_Unmounted;
            Stop(SyncQueue.Status.stopped);
        }

        /// <summary>
        /// Mount handlers are attached here and removed again in OnDispose.
        /// </summary>
        protected override void OnEnable()
        {
            MountService.Mounted += MountService_Mounted;
            MountService.Unmounted += MountService_Unmounted;
        }

        /// <summary>
        /// Requests a fresh snapshot, then builds the submenu from whatever snapshot exists now;
        /// while the submenu is closed this leaves only the pause/resume entry.
        /// </summary>
        public void BuildMenu(ItemsControl menu)
        {
            updateSyncStatus.Invoke();
            menu.Items.Add(syncMenuItem);
            BuildSubMenu(status);
        }

        /// <summary>
        /// An iterator method, so the refresh request runs only when the caller starts enumerating,
        /// not when Menu() is called.
        /// </summary>
        public IEnumerable Menu()
        {
            updateSyncStatus.Invoke();
            yield return syncMenuItem;
        }

        /// <summary>
        /// Clearing and refilling happen inside DeferRefresh, so the bound menu receives one Reset
        /// after the using block instead of one notification per entry. Order is: action, queue
        /// section, history section, separator, clear entry.
        /// </summary>
        private void BuildSubMenu(FilesystemMountRegistry.Status status)
        {
            using (syncSubMenuItems.DeferRefresh())
            {
                syncSubMenuItems.Clear();

                syncSubMenuItems.Add(actionMenuItem);
                // While the submenu is closed only the action entry is kept. Returning inside the
                // using block still disposes the defer helper, so the Reset is still raised.
                if (!syncMenuItem.IsSubmenuOpen)
                    return;

                // Each section is gated by its own boolean preference; with both off the open
                // submenu shows only the action entry.
                if (Preferences.getBoolean("menu.sync.queue.enable"))
                    BuildSyncQueueMenu(status);

                if (Preferences.getBoolean("menu.sync.history.enable"))
                {
                    BuildSyncHistoryMenu(status);
                    syncSubMenuItems.Add(new Separator());
                    syncSubMenuItems.Add(clearSyncHistoryMenuItem);
                }
            }
        }

        /// <summary>
        /// Adds the recent-files header and then one entry per history item of every host. With a
        /// null snapshot or no items the clear entry stays disabled.
        /// </summary>
        private void BuildSyncHistoryMenu(FilesystemMountRegistry.Status status)
        {
            syncSubMenuItems.Add(new Separator());
            syncSubMenuItems.Add(recentFilesMenuItem);
            clearSyncHistoryMenuItem.IsEnabled = false;

            if (status == null)
                return;
            
            // Map and List wrap the Java map and its list values for foreach without copying them;
            // keys and values are cast as they are read.
            foreach(var e in new Map<Host, java.util.List>(status.history))
            {
                var host = e.Key;
                foreach (var item in new List<HistoryItem>(e.Value))
                {
                    // Deleted entries are built disabled. The Java timestamp is unboxed through
                    // java.lang.Number to a long before it is formatted in the medium date style.
                    var menuItem = new SyncHistoryMenuItem
                    {
                        Caption = item.remote.getName(),
                        Timestamp = UserDateFormatterFactory.get().getMediumFormat(((java.lang.Number)item.timestamp).longValue()),
                        IsEnabled = item.operation != Operation.delete,
                        Icon = PathInterop.GetImageSourceFromExtension(item.remote.getName(), item.remote.isDirectory())
                    };

                    MenuItemOperationIcon(menuItem, item.operation, item.origin);
                    FillMenuItem(menuItem, item.application);

                    // Local changes are worded as made by the user. Other changes name the host
                    // from the map key; a remote deletion, for example, reads "Deleted on"
                    // followed by that hostname.
                    if (item.origin == HistoryItem.Origin.local)
                    {
                        menuItem.LocalChange = true;
                        if (item.operation == Operation.delete)
                            menuItem.Origin = DiskStrings.Localize("Deleted by You");

                        else
                            menuItem.Origin = DiskStrings.Localize("Updated by You");
                    }
                    else
                    {
                        if (item.operation == Operation.delete)
                            menuItem.Origin = DiskStrings.Localize("Deleted on {0}", host.getHostname());
                        else
                            menuItem.Origin = DiskStrings.Localize("Updated on {0}", host.getHostname());
                    }

                    // An entry with a recorded failure also shows the 16-pixel alert image.
                    if (item.failure != null)
                        menuItem.ErrorImage = ImageSourceProvider.GetResource("alert", 16);

                    // The SyncHistoryMenuItem built above is only data: it becomes the DataContext
                    // of the control, and clicking the control reveals item.local.
                    var uiItem = new Controls.SyncHistoryMenuItem
                    {
                        DataContext = menuItem,
                        Command = revealCommand,
                        CommandParameter = item.local
                    };

                    syncSubMenuItems.Add(uiItem);
                    clearSyncHistoryMenuItem.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Built like the history section but from status.inprogress, with no origin or timestamp
        /// text. Only write operations are enabled, and the host key is not used.
        /// </summary>
        private void BuildSyncQueueMenu(FilesystemMountRegistry.Status status)
        {
            syncSubMenuItems.Add(new Separator());
            syncSubMenuItems.Add(syncInProgressMenuItem);

            if (status == null)
                return;
            
            foreach(var e in new Map<Host, java.util.List>(status.inprogress))
            {
                _ = e.Key;
                foreach (var item in new List<HistoryItem>(e.Value))
                {
                    var menuItem = new SyncQueueMenuItem
                    {
                        Caption = item.remote.getName(),
                        IsEnabled = item.operation == Operation.write,
                        Icon = PathInterop.GetImageSourceFromExtension(item.remote.getName(), item.remote.isDirectory())
                    };

                    MenuItemOperationIcon(menuItem, item.operation, item.origin);
                    FillMenuItem(menuItem, item.application);

                    var uiItem = new Controls.SyncQueueMenuItem
                    {
                        DataContext = menuItem,
                        Command = revealCommand,
                        CommandParameter = item.local
                    };

                    syncSubMenuItems.Add(uiItem);
                }
            }
        }

        /// <summary>
        /// Clears the history of every mounted filesystem, then requests a fresh snapshot so the
        /// rebuilt menu reflects the cleared history.
        /// </summary>
        private void ClearSyncHistoryMenuItem_Click(object sender, RoutedEventArgs e)
        {
            foreach (var mount in mountSet)
                mount.getHistory().clear();

            updateSyncStatus.Invoke();
        }

        /// <summary>
        /// Resolves the application label. The name from the application object comes first. If its
        /// identifier is an existing file, the finder's description name replaces it, and any
        /// exception falls back to the file name without extension; the icon then comes from that
        /// path. Example: a blank name with an existing identifier still ends up available with the
        /// finder or file name.
        /// </summary>
        private void FillMenuItem(SyncMenuItem menuItem, Application application)
        {
            var appNotFound = true;
            if (application != Application.notfound)
            {
                appNotFound = false;
                menuItem.ApplicationAvailable = true;

                if (!string.IsNullOrWhiteSpace(application.getName()))
                    menuItem.Application = application.getName();
                else
                    appNotFound = true;

                var appPath = application.getIdentifier();
                if (File.Exists(appPath))
                {
                    appNotFound = false;
                    try
                    {
                        menuItem.Application = applicationFinder.getDescription(appPath).getName();
                    }
                    catch
                    {
                        menuItem.Application = System.IO.Path.GetFileNameWithoutExtension(appPath);
                    }

                    menuItem.ApplicationIcon = PathInterop.GetImageSourceFromExtension(appPath, false);
                }
            }

            // Reached for the notfound application, or for a blank name whose identifier is not an
            // existing file; this also undoes the earlier ApplicationAvailable = true.
            if (appNotFound)
            {
                menuItem.ApplicationAvailable = false;
                menuItem.Application = Application.notfound.getName();
            }
        }

        /// <summary>
        /// Switches on the Java enum's ordinal. A delete shows the delete icon and a read shows
        /// download. A write depends on origin: local shows upload and remote shows plus. Any other
        /// operation leaves OperationIcon unset.
        /// </summary>
        private void MenuItemOperationIcon(SyncMenuItem menuItem, Operation operation, HistoryItem.Origin origin)
        {
            switch ((Operation.__Enum)operation.ordinal())
            {
                case Operation.__Enum.delete:
                    menuItem.OperationIcon = ImageSourceProvider.GetResource("delete", 16);
                    break;
                case Operation.__Enum.read:
                    menuItem.OperationIcon = ImageSourceProvider.GetResource("transfer-download", 16);
                    break;
                case Operation.__Enum.write:
                    switch ((HistoryItem.Origin.__Enum)origin.ordinal())
                    {
                        case HistoryItem.Origin.__Enum.local:
                            menuItem.OperationIcon = ImageSourceProvider.GetResource("transfer-upload", 16);
                            break;
                        case HistoryItem.Origin.__Enum.remote:
                            menuItem.OperationIcon = ImageSourceProvider.GetResource("plus", 16);
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// The host argument is ignored; the set is simply reloaded with every filesystem now in
        /// the registry.
        /// </summary>
        private void MountService_Mounted(object sender, Host e)
        {
            mountSet.Source = Backing.values();
        }

        /// <summary>
        /// Same reload as on mount, so the unmounted filesystem drops out of the set.
        /// </summary>
        private void MountService_Unmounted(object sender, Host e)
        {
            mountSet.Source = Backing.values();
        }

        /// <summary>
        /// Saves the paused flag in preferences, then pauses each mount's queue and indexer, and
        /// finally requests a repaint.
        /// </summary>
        private void Pause()
        {
            preferences.setProperty("fs.sync.queue.paused", true);

            foreach (var mount in mountSet)
            {
                mount.getQueue().pause(SyncQueue.Status.paused);
                mount.getIndexer().pause(DirectoryIndexer.Status.paused);
            }

            uiUpdater.Invoke();
        }

        private void PlatformColorProvider_PlatformColorChanged(object sender, EventArgs e)
        {
            SetIcons();
        }

        /// <summary>
        /// Does nothing while the menu item is hidden. Off the UI thread it calls itself
        /// synchronously through the dispatcher. Without a snapshot yet it only requests one;
        /// UpdateSyncStatus then triggers this method again.
        /// </summary>
        private void RefreshUI()
        {
            if (!menuVisible)
                return;

            if (App.Dispatcher.CheckAccess())
            {
                if (status == null)
                {
                    updateSyncStatus.Invoke();
                    return;
                }

                UpdateStatus(status);
                // Reading Progress also clears it, so the in-progress header changes only when new
                // transfer progress arrived since the last repaint.
                var p = state.Progress;
                if (p != null)
                    syncInProgressMenuItem.Header = p.getProgress();

                BuildSubMenu(status);
            }
            else
            {
                App.Dispatcher.Invoke(RefreshUI);
            }
        }

        /// <summary>
        /// Mirrors Pause: clears the saved flag, resumes each queue and indexer with the user
        /// reason, then requests a repaint.
        /// </summary>
        private void Resume()
        {
            preferences.setProperty("fs.sync.queue.paused", false);

            foreach (var mount in mountSet)
            {
                mount.getQueue().resume(Filesystem.Resume.user);
                mount.getIndexer().resume(Filesystem.Resume.user);
            }

            uiUpdater.Invoke();
        }

        /// <summary>
        /// Runs at construction and whenever the platform color changes. Each old icon is disposed
        /// before its slot is reloaded from the new color's tray path. The pause and idle icons
        /// take their index names from preferences.
        /// </summary>
        private void SetIcons()
        {
            for (var i = 0; i < 10; i++)
            {
                icons[i]?.Dispose();
                icons[i] = ToIcon(i.ToString());
            }

            pauseIcon?.Dispose();
            pauseIcon = ToIcon(preferences.getProperty("app.icon.pause.index"));

            idleIcon?.Dispose();
            idleIcon = ToIcon(preferences.getProperty("app.icon.idle.index"));
        }

        /// <summary>
        /// Creates the 100 ms animation timer only if none exists, with the first tick immediately.
        /// frame and increment are captured by the closure and survive between ticks.
        /// </summary>
        private void Start()
        {
            if (timer == null)
            {
                var frame = 0;
                var increment = 1;
                var reverse = preferences.getBoolean("app.icon.animation.reverse");
                timer = new Timer(delegate
                {
                    // Forward trace: 8 plus 1 gives 9, and the inner else resets it to 0, so
                    // frames run 1 to 8, then 0, then 1 again. With reverse on, 9 flips the
                    // increment to -1 and 0 flips it back, giving 1 to 9 and down to 0.
                    frame = Math.Abs((frame + increment) % 10);
                    // The else binds to the inner if (reverse), so frames 0 and 9 either flip
                    // direction or, in forward mode and only at 9, wrap to 0.
                    if (frame == 0 || frame == 9)
                        if (reverse)
                            increment = -increment;
                        else if (9 == frame)
                            frame = 0;

                    TaskbarIcon.Icon = icons[frame];
                }, null, 0, 100);
            }
        }

        /// <summary>
        /// Stops the animation if it runs, then picks the resting icon. Paused, paused_connection
        /// and Error show the pause icon; every other status shows the idle icon.
        /// </summary>
        private void Stop(SyncQueue.Status status)
        {
            if (timer != null)
            {
                // Waits for a callback that is already running, so it cannot set a frame afterwards.
                using (var stopped = new ManualResetEvent(false))
                {
                    timer.Dispose(stopped);
                    stopped.WaitOne();
                }
                // Cleared so a later Start creates a new timer.
                timer = null;
            }

            switch ((SyncQueue.Status.__Enum)status.ordinal())
            {
                case SyncQueue.Status.__Enum.paused:
                case SyncQueue.Status.__Enum.paused_connection:
                case SyncQueue.Status.__Enum.Error:
                    TaskbarIcon.Icon = pauseIcon;
                    break;
                default:
                    TaskbarIcon.Icon = idleIcon;
                    break;
            }
        }

        /// <summary>
        /// Only IsVisible changes update the flag that RefreshUI checks.
        /// </summary>
        private void SyncMenuItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Equals(UIElement.IsVisibleProperty))
                menuVisible = (bool)e.NewValue;
        }

        /// <summary>
        /// On the first open the template's popup part is found and given a minimum width of 280.
        /// Each open then requests a repaint, because entries are only built while the submenu is
        /// open.
        /// </summary>
        private void SyncMenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            if (syncMenuItemPopup == null)
            {
                syncMenuItemPopup = (Popup) syncMenuItem.Template.FindName("PART_Popup", syncMenuItem);
                syncMenuItemPopup.MinWidth = 280;
            }

            uiUpdater.Invoke();
        }

        /// <summary>
        /// Builds the resource path from the current color's tray base path; for example, name 3
        /// becomes that path followed by /app-3.
        /// </summary>
        private Icon ToIcon(string iconName)
        {
            return IconProvider.GetResource($"{platformColorProvider.BaseTrayPath}/app-{iconName}");
        }

        /// <summary>
        /// Copies the snapshot's title into the header content and applies the sync state when it
        /// changed. Progress text is set only while active: queue files and bytes if the queue is
        /// busy, otherwise the indexer's file count. If both are idle, the previous text stays.
        /// </summary>
        private void UpdateStatus(FilesystemMountRegistry.Status status)
        {
            stateContent.State = status.title;

            if (!Equals(lastSyncState, status.sync))
                UpdateStatus(status.sync);

            lastSyncState = status.sync;

            if (status.sync == FilesystemMountRegistry.Status.Sync.active)
                if (!SyncQueue.Stats.IDLE.Equals(status.queue))
                {
                    stateContent.Progress = string.Format(LocalizableStrings.P1Items, status.queue.files) +
                                            ", " + SizeFormatterFactory.get().format(status.queue.bytes);
                }
                else if (!DirectoryIndexer.Stats.IDLE.Equals(status.indexer))
                {
                    stateContent.Progress = string.Format(LocalizableStrings.P1Items, status.indexer.files);
                }
        }

        /// <summary>
        /// Maps idle, active and paused to the item image, the in-progress header and the action
        /// entry. Active leaves Progress alone because UpdateStatus(Status) fills it; any other
        /// state changes nothing.
        /// </summary>
        private void UpdateStatus(FilesystemMountRegistry.Status.Sync status)
        {
            switch ((FilesystemMountRegistry.Status.Sync.__Enum)status.ordinal())
            {
                case FilesystemMountRegistry.Status.Sync.__Enum.idle:

                    syncMenuItemImage.Source = ImageSourceProvider.GetResource("overlay-uptodate", 16);
                    stateContent.Progress = StatusStrings.Idle;
                    syncInProgressMenuItem.Header = StatusStrings.Idle;
                    actionMenuItem.Header = DiskStrings.PauseSync;
                    actionMenuItem.Command = pauseAction;
                    break;

                case FilesystemMountRegistry.Status.Sync.__Enum.active:
                    syncMenuItemImage.Source = ImageSourceProvider.GetResource("overlay-syncing", 16);
                    syncInProgressMenuItem.Header = DiskStrings.SyncInProgress;
                    actionMenuItem.Header = DiskStrings.PauseSync;
                    actionMenuItem.Command = pauseAction;
                    break;

                case FilesystemMountRegistry.Status.Sync.__Enum.paused:
                    syncMenuItemImage.Source = ImageSourceProvider.GetResource("overlay-pause", 16);
                    stateContent.Progress = StatusStrings.Idle;
                    syncInProgressMenuItem.Header = DiskStrings.SyncPaused;
                    actionMenuItem.Header = DiskStrings.ResumeSync;
                    actionMenuItem.Command = resumeAction;
                    break;
            }
        }

        /// <summary>
        /// Takes a fresh registry snapshot into the shared field and passes the repaint request on
        /// to uiUpdater.
        /// </summary>
        private void UpdateSyncStatus()
        {
            status = Backing.getStatus();
            uiUpdater.Invoke(true);
        }

        /// <summary>
        /// Running starts or keeps the animation; any other status stops it and sets the resting
        /// icon.
        /// </summary>
        private void UpdateTrayIcon(SyncQueue.Status status)
        {
            if (status == SyncQueue.Status.running)
                Start();
            else
                Stop(status);
        }

        /// <summary>
        /// Data bound by the history entry control: alert image, local-change flag, origin text and
        /// formatted timestamp.
        /// </summary>
        public sealed class SyncHistoryMenuItem : SyncMenuItem
        {
            public object ErrorImage { get; set; }
            public bool LocalChange { get; set; }
            public string Origin { get; set; }
            public string Timestamp { get; set; }
        }

        /// <summary>
        /// Data shared by history and queue entries. It raises no change notification, so every
        /// value is set before the object becomes a control's DataContext.
        /// </summary>
        public abstract class SyncMenuItem
        {
            public string Application { get; set; }

            public bool ApplicationAvailable { get; set; }

            public ImageSource ApplicationIcon { get; set; }

            public string Caption { get; set; }

            public object Icon { get; set; }

            public bool IsEnabled { get; set; }

            public object OperationIcon { get; set; }
        }

        /// <summary>
        /// Queue entries need nothing beyond the shared data.
        /// </summary>
        public sealed class SyncQueueMenuItem : SyncMenuItem
        {
        }

        /// <summary>
        /// Header content of the sync menu item; its change events let bound header text follow
        /// State and Progress without rebuilding the item.
        /// </summary>
        public sealed class SyncStateContent : INotifyPropertyChanged
        {
            private string progress;
            private string state;

            public string Progress
            {
                get => progress;
                set => RaiseSetPropertyChanged(ref progress, value);
            }

            public string State
            {
                get => state;
                set => RaiseSetPropertyChanged(ref state, value);
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Raises PropertyChanged only when the value really changes; CallerMemberName supplies
            /// the property name. Setting Progress to its current string raises nothing.
            /// </summary>
            private void RaiseSetPropertyChanged<T>(ref T t, T value,
                [System.Runtime.CompilerServices.CallerMemberName]
                string propertyName = null)
            {
                if (!Equals(t, value))
                {
                    t = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Lets foreach walk a java.util.List through a pattern-based GetEnumerator. As a ref
        /// struct it cannot be boxed or stored on the heap, so it lives only for the loop. Each
        /// element is cast to T while iterating.
        /// </summary>
        private readonly ref struct List<T>
        {
            private readonly java.util.List list;

            public List(java.util.List list)
            {
                this.list = list;
            }

            /// <summary>
            /// Each foreach gets a fresh Java iterator over the live list; nothing is copied.
            /// </summary>
            public Enumerator GetEnumerator() => new Enumerator(list.iterator());
            
            public struct Enumerator : IEnumerator<T>, IDisposable
            {
                private readonly java.util.Iterator iterator;

                public Enumerator(java.util.Iterator iterator)
                {
                    this.iterator = iterator;
                    Current = default;
                }

                public T Current { get; private set; }

                object IEnumerator.Current => Current;

                public void Dispose()
                {
                }

                /// <summary>
                /// Advances the Java iterator and casts the element; an element that is not a T
                /// throws InvalidCastException here.
                /// </summary>
                public bool MoveNext()
                {
                    if (iterator.hasNext())
                    {
                        Current = (T)iterator.next();
                        return true;
                    }
                    else
                    {
                        return false;
                    }    
                }

                /// <summary>
                /// Left empty, so an enumerator cannot be rewound; a new foreach is needed to
                /// iterate again.
                /// </summary>
                public void Reset()
                {
                }
            }
        }

        /// <summary>
        /// Same adaptation for java.util.Map: its entry set is iterated, and each entry's key and
        /// value are cast into a KeyValuePair.
        /// </summary>
        private readonly ref struct Map<TKey, TValue>
        {
            private readonly java.util.Map map;

            public Map(java.util.Map map)
            {
                this.map = map;
            }

            public Enumerator GetEnumerator() => new Enumerator(map.entrySet().iterator());
            
            public struct Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>, IDisposable
            {
                private readonly java.util.Iterator iterator;

                public Enumerator(java.util.Iterator iterator)
                {
                    this.iterator = iterator;
                    Current = default;
                }

                public KeyValuePair<TKey, TValue> Current { get; private set; }

                object IEnumerator.Current => Current;

                public void Dispose()
                {
                }

                public bool MoveNext()
                {
                    if (iterator.hasNext())
                    {
                        var entry = (java.util.Map.Entry)iterator.next();
                        Current = new KeyValuePair<TKey, TValue>((TKey)entry.getKey(), (TValue)entry.getValue());
                        return true;
                    }
                    else
                    {
                        return false;
                    }    
                }

                public void Reset()
                {
                }
            }
        }

        /// <summary>
        /// ItemsSource list whose change events can be held back. While any DeferRefresh scope is
        /// open, changes only mark needUpdate. When the outermost scope closes, one Reset is
        /// raised.
        /// </summary>
        private class SyncList : IList, INotifyCollectionChanged
        {
            private readonly ArrayList list = new ArrayList();
            private int deferLevel;
            private bool needUpdate;

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            /// <summary>
            /// Outside a defer scope, replacing an element raises Replace with the new and old
            /// values.
            /// </summary>
            public object this[int index]
            {
                get => list[index];
                set
                {
                    var old = list[index];
                    list[index] = value;
                    if (!IsDeferred)
                        CollectionChanged?.Invoke(this,
                            new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old));
                    else
                        needUpdate = true;
                }
            }

            public bool IsDeferred => deferLevel > 0;

            public bool IsFixedSize => false;

            public bool IsReadOnly => false;

            public int Count => list.Count;

            public bool IsSynchronized => list.IsSynchronized;

            public object SyncRoot => list.SyncRoot;

            /// <summary>
            /// Returns the position from ArrayList.Add, which also goes into the Add event.
            /// </summary>
            public int Add(object value)
            {
                var pos = list.Add(value);
                if (!IsDeferred)
                    CollectionChanged?.Invoke(this,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, pos));
                else
                    needUpdate = true;

                return pos;
            }

            public void Clear()
            {
                list.Clear();
                if (!IsDeferred)
                    CollectionChanged?.Invoke(this,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                else
                    needUpdate = true;
            }

            public bool Contains(object value)
            {
                return list.Contains(value);
            }

            public void CopyTo(Array array, int index)
            {
                list.CopyTo(array, index);
            }

            /// <summary>
            /// Scopes nest: each call raises the level and each disposal lowers it. Two nested
            /// scopes with changes produce a single Reset when the outer one ends.
            /// </summary>
            public IDisposable DeferRefresh()
            {
                deferLevel++;
                return new DeferHelper(this);
            }

            public IEnumerator GetEnumerator()
            {
                return list.GetEnumerator();
            }

            public int IndexOf(object value)
            {
                return list.IndexOf(value);
            }

            public void Insert(int index, object value)
            {
                list.Insert(index, value);
                if (!IsDeferred)
                    CollectionChanged?.Invoke(this,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, index));
                else
                    needUpdate = true;
            }

            public void Remove(object value)
            {
                list.Remove(value);
                if (!IsDeferred)
                    CollectionChanged?.Invoke(this,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, value));
                else
                    needUpdate = true;
            }

            /// <summary>
            /// Raises Reset rather than Remove, so bound views reload the whole list.
            /// </summary>
            public void RemoveAt(int index)
            {
                list.RemoveAt(index);
                if (!IsDeferred)
                    CollectionChanged?.Invoke(this,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                else
                    needUpdate = true;
            }

            /// <summary>
            /// Fires only when the level returns to zero and something changed inside the scope;
            /// the flag is cleared before the event is raised.
            /// </summary>
            private void EndDefer()
            {
                deferLevel--;
                if (deferLevel == 0 && needUpdate)
                {
                    needUpdate = false;
                    CollectionChanged?.Invoke(this,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }

            /// <summary>
            /// Dispose nulls its list reference, so disposing the same helper again does not lower
            /// the defer level twice.
            /// </summary>
            private struct DeferHelper : IDisposable
            {
                private SyncList list;

                public DeferHelper(SyncList list)
                {
                    this.list = list;
                }

                public void Dispose()
                {
                    if (list != null)
                    {
                        list.EndDefer();
                        list = null;
                    }

                    GC.SuppressFinalize(this);
                }
            }
        }

        /// <summary>
        /// Holds the latest transfer progress between a background report and the next repaint.
        /// </summary>
        private class SyncState
        {
            private readonly Action updateUI;
            private TransferProgress progress;

            public SyncState(Action updateUI)
            {
                this.updateUI = updateUI;
                progress = null;
            }

            /// <summary>
            /// A consuming read: it returns the stored progress and clears it, so a second read
            /// before new progress arrives returns null.
            /// </summary>
            public TransferProgress Progress
            {
                get
                {
                    var p = progress;
                    progress = null;
                    return p;
                }
            }

            /// <summary>
            /// A newer report overwrites any progress not yet read, so only the latest is shown;
            /// each report schedules a repaint.
            /// </summary>
            public void UpdateProgress(TransferProgress progress)
            {
                this.progress = progress;
                updateUI?.Invoke();
            }
        }
    }
}
