/*
 * Runs the tray application's lifecycle and answers requests from other processes. OnStartup
 * builds the dependency container and installs preferences and locale. It then brings up
 * protocols, the tray menu, bookmarks, sync, history, the updater and mounts in a fixed order.
 * Last, it opens a named-pipe service host whose IMountainDuck methods accept OAuth redirects,
 * bookmark, license and profile files, quick-connect URIs and property requests. Most
 * collaborators are fetched on demand through GetInstance from the Splat locator, which the built
 * Microsoft container backs. Shutdown passes through TryDisconnectAll and ends in OnExit, which
 * saves preferences and disposes services in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.nativity;
using ch.renrinix.mountainduck.registration;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.Controller;
using ch.renrinix.mountainduck.windows.Controller.Preferences;
using ch.renrinix.mountainduck.windows.Extensions;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Reporting;
using ch.renrinix.mountainduck.windows.Services;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.Views;
using ch.renrinix.mountainduck.windows.ViewModels;
using ch.renrinix.mountainduck.windows.ViewModels.Factories;
using Ch.Cyberduck.Core.Refresh;
using Ch.Cyberduck.Core.Refresh.Services;
using Ch.Renrinix.Mountainduck.Fs.Cbfs;
using Ch.Renrinix.Mountainduck.Cloudfiles;
using Ch.Cyberduck.Core.Sparkle;
using Ch.Cyberduck.Core.TaskDialog;
using Ch.Renrinix.Mountainduck.Fs;
using Ch.Cyberduck.Core.Refresh.ViewModels.Preferences.Pages;
using com.liferay.nativity.control;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using Splat;
using Splat.Microsoft.Extensions.DependencyInjection;
using org.apache.logging.log4j;
using ch.cyberduck.core;
using ch.cyberduck.core.aquaticprime;
using ch.cyberduck.core.ctera;
using ch.cyberduck.core.local;
using ch.cyberduck.core.oauth;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.profiles;
using ch.cyberduck.core.sftp.openssh;
using ch.cyberduck.core.threading;
using ch.cyberduck.core.updater;
using ch.cyberduck.core.notification;
using ch.cyberduck.core.exception;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.WindowsAndMessaging;
using CallbackMenu = ch.renrinix.mountainduck.windows.Collections.CallbackMenuEnumerable;
using ContextMenuService = ch.renrinix.mountainduck.nativity.ContextMenuService;
using DefaultUpdater = ch.cyberduck.core.updater.PeriodicUpdateChecker;
using DisabledRevealService = ch.renrinix.mountainduck.service.DisabledRevealService;
using Exception = System.Exception;
using Host = ch.cyberduck.core.Host;
using Logger = org.apache.logging.log4j.Logger;
using File = System.IO.File;
using Application = System.Windows.Application;
using Directory = System.IO.Directory;
using Path = System.IO.Path;
using Preferences = ch.cyberduck.core.preferences.Preferences;
using IconCache = Ch.Cyberduck.Core.Refresh.Services.IconCache;
using PreferencesTabService = Ch.Cyberduck.Core.Refresh.Services.PreferencesTabService;

namespace ch.renrinix.mountainduck.windows
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public partial class App : TrayApplication, IMountainDuck, IAppService
    {
        private readonly AutoResetEvent shutdownLock = new AutoResetEvent(true);
        private readonly ManualResetEventSlim shutdownWaitLock = new ManualResetEventSlim(false);
        /// <summary>
        /// Set only once OnStartup has finished its prerequisites; until then ContextMenu_Opened
        /// ignores menu openings.
        /// </summary>
        private readonly ManualResetEventSlim startupLock = new ManualResetEventSlim(false);

        /// <summary>
        /// Wraps this very App instance, which the Single instance context mode on the class
        /// permits. It is opened last in OnStartup and closed in OnExit.
        /// </summary>
        private ServiceHost serviceHost;
        public const string SortHostnameProperty = "hostname";
        public const string SortNicknameProperty = "nickname";
        public const string SortProtocolProperty = "protocol";

        public App()
        {
            Logger = LogManager.getLogger("App");
        }

        public Logger Logger { get; }
        public Mutex Mutex { get; private set; }

        public static Assembly CurrentAssembly { get; } = Assembly.GetAssembly(typeof(App));

        /// <summary>
        /// Each access resolves from the locator again, so these work only after OnStartup has
        /// built the container and handed it to Splat.
        /// </summary>
        private static IDialogService dialog => GetInstance<IDialogService>();

        private static IDispatch dispatcher => GetInstance<IDispatch>();

        private static Preferences preferences => GetInstance<Preferences>();

        void IMountainDuck.Connect()
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug("Connection through service host");
            }
        }

        void IMountainDuck.NewInstance()
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug("New Instance from service host");
            }
        }

        /// <summary>
        /// Handles redirect URIs forwarded over the pipe. For a URI whose AbsolutePath is oauth,
        /// state becomes the session id and code the code: a query of ?state=s1&amp;code=c2
        /// notifies the registry with s1 and c2.
        /// </summary>
        bool IMountainDuck.OAuth(Uri result)
        {
            var oauth = false;
            var sessionid = string.Empty;
            string code = null;
            if (result.AbsolutePath == "oauth")
            {
                oauth = true;
                var nameValueCollection = System.Web.HttpUtility.ParseQueryString(result.Query);
                sessionid = nameValueCollection.Get("state");
                code = nameValueCollection.Get("code");
            }

            // A redirect starting with the CteraProtocol redirect URI carries an ActivationCode
            // instead, and sessionid stays the empty string in that case.
            if (result.OriginalString.StartsWith(CteraProtocol.CTERA_REDIRECT_URI))
            {
                oauth = true;
                code = System.Web.HttpUtility.ParseQueryString(result.Query).Get("ActivationCode");
            }
            if (oauth)
            {
                if (Logger.isDebugEnabled())
                {
                    Logger.debug($"Notify OAuth with {sessionid}");
                }
                OAuth2TokenListenerRegistry.get().notify(sessionid, code);
            }
            // False tells the caller that the URI matched neither redirect form and nothing was
            // notified.
            return oauth;
        }

        void IMountainDuck.OpenBookmark(string path)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Request open bookmark at {path}");
            }
            var bookmark = (Host)HostReaderFactory.get().read(LocalFactory.get(path));
            if (bookmark is null)
            {
                // File not existing
                return;
            }
            // Membership uses the collection's equality. A known bookmark is mounted directly,
            // while an unknown file is only opened in the editor and not added to the list here.
            if (!Bookmarks.Bookmarks.Contains(bookmark))
            {
                // Open edit window unknown bookmark
                dispatcher.InvokeAsync(() => Bookmarks.EditBookmark(bookmark));
                return;
            }
            Mounts.Mount(bookmark);
        }

        void IMountainDuck.QueryProperty(string propertyName)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Request property value {propertyName}");
            }
            // Pipe calls arrive off the UI thread, so the dialog is queued on the dispatcher. The
            // property value is read when the delegate runs, not when the request arrives.
            dispatcher.InvokeAsync(() => dialog.Show(0, false, "Property Query", default(TaskDialogIcon),
                propertyName, preferences.getProperty(propertyName), null, false, TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_OK_BUTTON, null, null, null, false, false, default(TaskDialogIcon), null, false, null, false, null, false));
        }

        void IMountainDuck.QuickConnect(string uri)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Quick Connect to {uri}");
            }
            try
            {
                // If the URI matches a saved bookmark, Reveal mounts or opens it. Otherwise it
                // becomes a new bookmark with its protocol's default path and is shown in the
                // editor.
                var host = HostParser.parse(uri);
                if (!Reveal(host))
                {
                    // Open bookmark to be confirmed
                    host.setDefaultPath(host.getProtocol().getDefaultPath());
                    Bookmarks.Bookmarks.Add(host);
                    dispatcher.InvokeAsync(() => Bookmarks.EditBookmark(host));
                }
            }
            catch (HostParserException e)
            {
                // An unparsable URI is only logged, and the calling process gets no error back.
                Logger.error(e);
            }
        }

        void IMountainDuck.RegisterLicense(string path)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Prepare Register License at {path}");
            }
            var file = LocalFactory.get(path);
            License license = LicenseFactory.get(file);
            // The key is checked by a chain made of the license itself plus expiry and upgrade
            // verifiers. Only a passing key replaces the trial and is stored.
            if (new LicenseVerifierChain(new LicenseVerifier[] { license, new ExpiryLicenseVerifier(license), new UpgradeLicenseVerifier(license) })
                .verify(new DisabledLicenseVerifierCallback()))
            {
                // Clean existing registration
                GetInstance<ITrialService>().unregister();
                // Copies the key file under its own file name into the application support
                // directory.
                file.copy(LocalFactory.get(SupportDirectoryFinderFactory.get().find(), file.getName()));
                dispatcher.InvokeAsync(() => dialog.Show(0, false, license.ToString(), TaskDialogIcon.Question,
                    LicenseStrings.YourRegistrationKeyHasBeenCopiedToTheApplicationSupportFolder,
                    RegistrationStrings.ThanksForYourPurchase, null, false,
                    default(TASKDIALOG_COMMON_BUTTON_FLAGS), null, null,
                    new string[] { LicenseStrings.Continue }, false, false, default(TaskDialogIcon), null, false, null, false, null, false));
            }
            else
            {
                // An invalid key gets an error dialog with a help hyperlink. The callback opens
                // the link when it is clicked and returns false.
                dispatcher.InvokeAsync(() => dialog.Show(0, false, LicenseStrings.NotAValidRegistrationKey,
                    default(TaskDialogIcon),
                    LicenseStrings.NotAValidRegistrationKey,
                    LicenseStrings.ThisRegistrationKeyDoesNotAppearToBeValid, null, false,
                    default(TASKDIALOG_COMMON_BUTTON_FLAGS), null, null,
                    new string[] { LicenseStrings.Continue }, false, false, default(TaskDialogIcon), "<a href=\"" + ProviderHelpServiceFactory.get().help() + "\">" + MainStrings.Help + "</a>"
                    , false, null, false, delegate (object s, EventArgs e)
                    {
                        if (e is TaskDialogHyperlinkClickedEventArgs navigateEvent)
                        {
                            navigateEvent.Open();
                        }
                        return false;
                    }, false));
            }
        }

        void IMountainDuck.RegisterProfile(string path)
        {
            var file = LocalFactory.get(path);
            // An unreadable file gives null and is ignored. A disabled profile is read but is
            // neither registered, copied nor bookmarked.
            var profile = (Protocol)ProfileReaderFactory.get().read(file);
            if (profile is null)
            {
                return;
            }
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Importing profile {profile.getName()}");
            }
            if (profile.isEnabled())
            {
                // Registers the profile and notifies the profile list. It then copies the file
                // into the profiles folder under the support directory and adds a bookmark using
                // the profile's default hostname and port, which is opened for editing.
                ProtocolFactory.get().register(profile);
                // Refresh list
                Locator.Current.GetService<ProfileListObserver>().RaiseProfilesChanged();
                // Add bookmark
                var host = new Host(profile, profile.getDefaultHostname(), profile.getDefaultPort());
                var folder = LocalFactory.get(SupportDirectoryFinderFactory.get().find(), preferences.getProperty("profiles.folder.name"));
                folder.mkdir();
                file.copy(LocalFactory.get(folder, file.getName()));
                Bookmarks.Bookmarks.Add(host);
                dispatcher.InvokeAsync(() => Bookmarks.EditBookmark(host));
            }
        }

        void IMountainDuck.SetProperty(string propertyName, string value)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug($"Setting property \"{propertyName}\"=\"{value}\"");
            }
            // The value is stored before the dialog is queued; the dialog only echoes the name and
            // value back.
            preferences.setProperty(propertyName, value);
            dispatcher.InvokeAsync(() => dialog.Show(0, false, "Update Property", default(TaskDialogIcon),
                propertyName, value, null, false, TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_OK_BUTTON, null, null, null, false, false, default(TaskDialogIcon), null, false, null, false, null, false));
        }

        /// <summary>
        /// Returns true as soon as a saved bookmark matches the host, whatever the later reveal
        /// does. An unmounted bookmark is mounted first and revealed from the mount callback. A
        /// blank default path falls back to the separator "/".
        /// </summary>
        private bool Reveal(Host host)
        {
            var candidate = Bookmarks.Bookmarks.Source.find(host);
            if (candidate.isPresent())
            {
                var bookmark = (Host)candidate.get();
                var filesystem = FilesystemMountRegistry.get().get(bookmark);
                var workdir = string.IsNullOrWhiteSpace(host.getDefaultPath()) ? Path.AltDirectorySeparatorChar.ToString() : host.getDefaultPath();
                if (filesystem is null)
                {
                    Mounts.Mount(bookmark, (l, select) =>
                        Reveal(workdir, bookmark, l, preferences.getBoolean("mount.reveal.url.select")));
                }
                else
                {
                    // Already mounted
                    Reveal(workdir, bookmark, filesystem.getMountpoint(), preferences.getBoolean("mount.reveal.url.select"));
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds workdir below the mountpoint. The first loop walks up from the last segment,
        /// pushing each name, so the stack yields names from the root down: for /a/b, b and then a
        /// are pushed, and a is appended before b. Logs a warning and returns false when the reveal
        /// service fails.
        /// </summary>
        private bool Reveal(string workdir, Host bookmark, Local mountpoint, bool select)
        {
            Local navigate = mountpoint;
            // Open subfolder
            var stack = new Stack<string>();
            var directory = workdir;
            while (Path.GetDirectoryName(directory) != directory) // Root reached
            {
                stack.Push(Path.GetFileName(directory));
                directory = Path.GetDirectoryName(directory);
            }

            while (stack.Count > 0)
            {
                navigate = LocalFactory.get(navigate, stack.Pop());
            }
            if (!RevealServiceFactory.get().reveal(navigate, select))
            {
                Logger.warn($"Failure revealing path {navigate} in {mountpoint} with select {@select}");
                return false;
            }

            return true;
        }

        private void SetupServiceHost()
        {
            serviceHost = new ServiceHost(this);
            serviceHost.AddServiceEndpoint(typeof(IMountainDuck),
                new System.ServiceModel.NetNamedPipeBinding(),
                new Uri("net.pipe://localhost/" + Pipes.PipeName));
            serviceHost.Open();
        }

        /// <summary>
        /// These properties resolve through the locator on every read. The interfaces are
        /// registered as transient aliases of singleton controllers, so repeated reads return the
        /// same controller object.
        /// </summary>
        public IBookmarkService Bookmarks => GetInstance<IBookmarkService>();

        public IHistoryService History => GetInstance<IHistoryService>();

        public IMountService Mounts => GetInstance<IMountService>();

        public DefaultUpdater PeriodicUpdater => GetInstance<DefaultUpdater>();

        public PlatformColorProvider PlatformColorProvider => GetInstance<PlatformColorProvider>();

        public IProtocolsService Protocols => GetInstance<IProtocolsService>();

        public ISortService Sorting => GetInstance<ISortService>();

        public SyncController Sync => GetInstance<SyncController>();

        public TrayController Tray => GetInstance<TrayController>();

        /// <summary>
        /// Builds registrations only; OnStartup adds this App, builds the provider and hands it to
        /// Splat. Factory singletons such as PreferencesFactory.get run on first resolution.
        /// Preferences must therefore not be resolved before PreferencesFactory.set in OnStartup,
        /// or the singleton would keep whatever get returned at that moment.
        /// </summary>
        public static ServiceCollection CreateDefaultContainer()
        {
            var container = new ServiceCollection();
            // Lets Splat and ReactiveUI register their own services into this collection ahead of
            // the application's registrations.
            container.UseMicrosoftDependencyResolver();
            Splat.ServiceLocationInitialization.InitializeSplat(Locator.CurrentMutable);
            ReactiveUI.DependencyResolverMixins.InitializeReactiveUI(Locator.CurrentMutable);
            container.AddTransient<IDispatch, AppDispatcher>();
            container.AddTransient<ISelectFileService, SelectOpenFileDialog>();
            container.AddSingleton<BookmarkController>();
            container.AddSingleton<BookmarkMountController>();
            container.AddSingleton<CbfsIconService>();
            container.AddSingleton<ContextMenuService>();
            container.AddSingleton<CyberduckImageSource>();
            container.AddSingleton<DefaultFailureDiagnostics>();
            container.AddSingleton<DefaultPathContainerService>();
            container.AddSingleton<DesktopNotificationService>();
            container.AddSingleton<EncodingsProvider>();
            container.AddSingleton<ExplorerNavigateHandler>();
            container.AddSingleton<FileIconService>();
            container.AddSingleton<HistoryController>();
            container.AddSingleton<IconCache>();
            container.AddSingleton<IconIconProvider>();
            container.AddSingleton<Images>();
            container.AddSingleton<LocalProfilesFinder>();
            container.AddSingleton<MountainDuckImageSource>();
            container.AddSingleton<MountController>();
            container.AddSingleton<NativeController>();
            container.AddSingleton<NotificationAlertCallback>();
            container.AddSingleton<NotificationRevealService>();
            container.AddSingleton<PasswordStrengthValidator>();
            container.AddSingleton<PeriodicProfilesUpdater>();
            container.AddSingleton<PlatformColorProvider>();
            container.AddSingleton<PreferencesTabService>();
            container.AddSingleton<ProfileListObserver>();
            container.AddSingleton<ProtocolController>();
            container.AddSingleton<SortController>();
            container.AddSingleton<SyncController>();
            container.AddSingleton<SyncOptionListProvider>();
            container.AddSingleton<TaskDialogService>();
            container.AddSingleton<TimezoneProvider>();
            container.AddSingleton<TrayController>();
            container.AddSingleton<TrayNotificationService>();
            container.AddSingleton<TrialController>();
            container.AddSingleton<WinFormsIconProvider>();
            container.AddSingleton<WpfIconProvider>();
            // Transient forwarders map an interface or base type onto one of the singletons above,
            // so every alias shares that singleton's state.
            container.AddTransient<BackgroundActionListener>(s => s.GetRequiredService<ch.cyberduck.core.Controller>());
            container.AddTransient<BackgroundStatusListener>(s => s.GetRequiredService<SyncController>());
            container.AddTransient<ch.cyberduck.core.Controller>(s => s.GetRequiredService<NativeController>());
            container.AddTransient<FailureDiagnostics>(s => s.GetRequiredService<DefaultFailureDiagnostics>());
            container.AddTransient<IBookmarkService>(s => s.GetRequiredService<BookmarkController>());
            container.AddTransient<ICbfsIconService>(s => s.GetRequiredService<CbfsIconService>());
            container.AddSingleton<ICbfsSupport, CbfsSupport>();
            container.AddTransient<IDialogService>(s => s.GetRequiredService<TaskDialogService>());
            container.AddTransient<IHistoryService>(s => s.GetRequiredService<HistoryController>());
            container.AddTransient<IIconProviderImageSource>(s => s.GetRequiredService<MountainDuckImageSource>());
            container.AddTransient<IMountService>(s => s.GetRequiredService<MountController>());
            container.AddTransient<IProtocolsService>(s => s.GetRequiredService<ProtocolController>());
            container.AddTransient<ISortService>(s => s.GetRequiredService<SortController>());
            container.AddTransient<ITrialService>(s => s.GetRequiredService<TrialController>());
            container.AddTransient<PathContainerService>(s => s.GetRequiredService<DefaultPathContainerService>());
            container.AddTransient<ProfilesUpdater>(s => s.GetRequiredService<PeriodicProfilesUpdater>());
            container.AddTransient<ProgressListener>(s => s.GetRequiredService<ch.cyberduck.core.Controller>());
            container.AddTransient<TranscriptListener>(s => s.GetRequiredService<ch.cyberduck.core.Controller>());
            container.AddTransient<UpdateChecker>(s => s.GetRequiredService<PeriodicUpdateChecker>());
            // The as casts yield null when the resolved object does not implement the requested
            // type.
            container.AddTransient<IAlertService>(s => s.GetRequiredService<AlertCallback>() as IAlertService);
            container.AddTransient<ConnectCallback>(s => s.GetRequiredService<IMountService>() as ConnectCallback);
            container.AddTransient<DiskLetterVolumeService>(_ => (DiskLetterVolumeService)VolumeServiceFactory.get());
            container.AddTransient(c => AlertCallbackFactory.get(c.GetRequiredService<ch.cyberduck.core.Controller>()));
            container.AddTransient(c => LoginCallbackFactory.get(c.GetRequiredService<ch.cyberduck.core.Controller>()));
            // The configurator is created for the .ssh folder under the local.user.home
            // preference.
            container.AddSingleton(c => new OpenSSHPrivateKeyConfigurator(LocalFactory.get(
                c.GetRequiredService<Preferences>().getProperty("local.user.home"),
                ".ssh")));
            container.AddSingleton(c => PeriodicUpdateCheckerFactory.get(c.GetRequiredService<ch.cyberduck.core.Controller>()));
            container.AddSingleton(_ => ApplicationFinderFactory.get());
            container.AddSingleton(_ => BrowserLauncherFactory.get());
            container.AddSingleton(_ => LocaleFactory.get());
            container.AddSingleton(_ => NativityControlFactory.get());
            container.AddSingleton(_ => NotificationServiceFactory.get());
            container.AddSingleton(_ => PasswordStoreFactory.get());
            container.AddSingleton(_ => PreferencesFactory.get());
            container.AddSingleton(_ => ProtocolFactory.get());
            // These resolve through App, which OnStartup adds with AddSingleton(this). They are
            // therefore only available from the provider built there.
            container.AddTransient(s => s.GetRequiredService<Application>().Dispatcher);
            container.AddTransient(s => s.GetRequiredService<App>().TaskbarIcon);
            container.AddTransient<IAppService>(s => s.GetRequiredService<App>());
            container.AddTransient<Application>(s => s.GetRequiredService<App>());
            container.AddTransient<ProfilesViewModel>();
            container.AddTransient<PreferencesWindow>();
            container.AddTransient<IViewFor<BookmarkViewModel>, BookmarkWindow>();
            container.AddTransient<IViewFor<LoginViewModel>, LoginWindow>();
            Views.Preferences.Services.RegisterPreferencesViews(container);
            Views.BookmarkVolumeViewMixins.Services.RegisterBookmarkVolumeViews(container);
            container.AddAutoFactory<IBookmarkViewModelFactory>();
            container.AddAutoFactory<ILoginViewModelFactory>();
            container.AddAutoFactory<IPreferencesViewModelFactory>();
            return container;
        }

        public static T GetInstance<T>() =>
            Locator.Current.GetService<T>();

        /// <summary>
        /// Does nothing when the user cancels disconnecting. Otherwise Shutdown is queued on the
        /// dispatcher, which raises Exit and so runs OnExit.
        /// </summary>
        void IAppService.ShutdownApp()
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug("Shutting down app");
            }
            // Once all bookmarks disconnected the shutdown procedure will commence
            if (!Mounts.TryDisconnectAll())
            {
                if (Logger.isDebugEnabled())
                {
                    Logger.debug("Canceled disconnect all");
                }
                return;
            }
            Dispatcher.InvokeAsync(Shutdown);
        }

        /// <summary>
        /// Preferences are saved first, in their own try block, so a failed save is logged as fatal
        /// without stopping the rest. The remaining services are then disposed in sequence, with
        /// the mount service ahead of tray, bookmarks, protocols, history and sorting.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug("Last Chance, Shutdown");
            }
            try
            {
                GetInstance<Preferences>().save();
            }
            catch (System.Exception failure)
            {
                Logger.fatal("Could not save preferences", failure);
            }
            // Stop file system watching for local working directories
            SafeReleaseDispose(GetInstance<ExplorerNavigateHandler>());
            // Shutdown syncing
            SafeReleaseDispose(Sync);
            // Shutdown automatic update check
            PeriodicUpdater?.unregister();
            // Close file association service
            serviceHost?.Close();
            // Close Nativity
            GetInstance<NativityControl>().disconnect();
            // Clear all open volumes
            SafeReleaseDispose(Mounts);
            // Shutdown user interface controller
            SafeReleaseDispose(Tray);
            // Save internal bookmark list
            SafeReleaseDispose(Bookmarks);
            // Save default handlers
            SafeReleaseDispose(Protocols);
            // Save history to file
            SafeReleaseDispose(History);
            // Shutdown comparison service
            SafeReleaseDispose(Sorting);
            GetInstance<NotificationService>().unregister();
            // Delete temporary directory
            if (Logger.isDebugEnabled())
            {
                Logger.debug("Shutdown temporary file service factory");
            }
            // The null-conditional call skips shutdown when the factory returns null.
            TemporaryFileServiceFactory.get()?.shutdown();
        }

        /// <summary>
        /// Cancels the session end and queues the normal Shutdown instead, so OnExit still runs its
        /// saving and disposal through the usual path.
        /// </summary>
        protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
        {
            if (Logger.isInfoEnabled())
            {
                Logger.info($"Shutting down. Reason: {e.ReasonSessionEnding}");
            }
            Dispatcher.InvokeAsync(Shutdown);
            e.Cancel = true;
        }

        /// <summary>
        /// Stores the choice, then registers or unregisters the current process path under the
        /// application name.
        /// </summary>
        void IAppService.ApplyLoginItem(bool enable)
        {
            GetInstance<Preferences>().setProperty("loginitem.enable", enable);
            EnableLoginItem(enable);
        }

        /// <summary>
        /// With both the add and edit menus enabled, the new bookmark opens in the editor.
        /// Otherwise it is mounted at once and only added to the list from the mount callback. That
        /// callback reveals the mount when browser.open.untitled is on and returns the reveal
        /// result.
        /// </summary>
        void IAppService.NewBookmark()
        {
            var bookmark = Bookmarks.CreateBookmark();
            var preferences = GetInstance<Preferences>();
            if (preferences.getBoolean("menu.bookmark.add.enable") && preferences.getBoolean("menu.bookmark.edit.enable"))
            {
                // Edit untitled bookmark. Locked until saved or cancelled.
                Bookmarks.EditBookmark(bookmark);
            }
            else
            {
                // Mount untitled bookmark in home folder
                Mounts.Mount(bookmark, (mount, select) =>
                    {
                        Bookmarks.Bookmarks.Add(bookmark);
                        return preferences.getBoolean("browser.open.untitled")
                            ? RevealServiceFactory.get().reveal(mount, @select)
                            : new DisabledRevealService().reveal(mount, @select);
                    }
                );
            }
        }

        /// <summary>
        /// Callable from any thread. Off the UI thread it blocks on Dispatcher.Invoke until the
        /// rebuild has finished.
        /// </summary>
        void IAppService.RebuildMenu()
        {
            if (Dispatcher.CheckAccess())
            {
                RebuildMenu();
            }
            else
            {
                Dispatcher.Invoke(() => RebuildMenu());
            }
        }

        /// <summary>
        /// The order matters here. The provider is built before preferences, locale and protocols
        /// are installed. Bookmarks load before sync is enabled and mounts are restored.
        /// startupLock is set only after updater setup, so earlier menu openings are ignored.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // With a debugger attached, unhandled exceptions go to the debugger instead of the
            // crash reporter below.
            if (!Debugger.IsAttached)
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            }
            // Initialize dependency injector
            CreateDefaultContainer()
                .AddSingleton(this)
                .AddScoped<IServiceProvider>(a => a)
                .AddScoped(a => a.GetRequiredService<IServiceScopeFactory>())
                .BuildServiceProvider()
                .UseMicrosoftDependencyResolver();

            // Installed right after the provider is built and before anything resolves
            // Preferences, because the container's Preferences singleton keeps what
            // PreferencesFactory.get returns on first use.
            var preferences = new ApplicationPreferences();
            PreferencesFactory.set(preferences);
            if (Logger.isInfoEnabled())
            {
                Logger.info($"Using core version {new Preferences.Version()}");
            }
            // Replaces the locale factory's instance with a DefaultsProxyLocale wrapping the
            // previous one.
            LocaleFactory.set(new DefaultsProxyLocale(LocaleFactory.get()));
            base.OnStartup(e);
            // Register protocols at first
            Protocols.Register();
            if (Logger.isDebugEnabled())
            {
                Logger.debug("Starting new Instance");
            }
            // New menu object
            callbackMenu = new CallbackMenu(MenuCallback);
            // Update the existing one
            TaskbarIcon.ContextMenu.ItemsSource = callbackMenu;
            // Resolved only so the singleton is created now; the instance is not kept here, and
            // OnExit disposes it.
            GetInstance<ExplorerNavigateHandler>();

            Tray.Show();

            GetInstance<NativityControl>().connect();
            GetInstance<FileIconService>().withListener(new MountRegistryBackgroundStatusListener(Sync));

            // Load bookmarks from central db
            Bookmarks.Load();
            // Trash the sync folders whose bookmark no longer exists, after asking
            new CloudFilesLocalCacheCleanupService().cleanup(BookmarkCollection.defaultCollection(), new CleanupPrompt());
            // Resolved only so the singleton exists from this point on; the result is discarded.
            GetInstance<BookmarkMountController>();

            // Connects within the same thread
            Sync.Enable();

            // Get a chance to save before actual receiving the shutdown call
            global::Windows.Win32.PInvoke.SetProcessShutdownParameters(0x100, 0);

            // Register as default handler if needed
            Protocols.SetDefaultHandlers();

            History.Load();

            // Prepare license in background
            RegisterTrial(LicenseFactory.find(new DisabledLicenseVerifierCallback()));

            // Import thirdparty-bookmarks
            if (preferences.getBoolean("bookmark.importer.enable"))
            {
                ThirdpartyBookmarkImporter.Import();
            }

            // Start automatic update check
            InitializeUpdater();

            // All prerequesites ready
            startupLock.Set();

            // Register notification listener for balloon alerts
            GetInstance<NotificationService>().addListener(GetInstance<NotificationRevealService>());

            // Mount last mounted volumes
            Mounts.Restore();

            // Add sample bookmark when the list is empty
            if (Bookmarks.Bookmarks.Count == 0)
            {
                ((IAppService)this).NewBookmark();
            }

            // Integrate Login Item Start Registration
            EnableLoginItem();
            // Prepare WCF file association service
            SetupServiceHost();
        }

        /// <summary>
        /// After MenuCallback has run once, update is true and the submenus are refreshed in place.
        /// Otherwise the callback menu is told it changed, so it enumerates MenuCallback afresh.
        /// </summary>
        private void BuildMenu()
        {
            if (update)
            {
                UpdateMenu();
            }
            else
            {
                MenuChanged();
            }
        }

        /// <summary>
        /// Tells the updater whether it may shut down: a completed disconnect of all mounts gives
        /// 1, a cancelled one gives 0.
        /// </summary>
        private int CanShutdownCallback()
        {
            return Convert.ToInt32(Mounts.TryDisconnectAll());
        }

        /// <summary>
        /// Openings before startupLock is set are ignored, so the menu is never built against
        /// half-initialised services. Only an opening sent by an ItemsControl builds it.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (!startupLock.IsSet)
            {
                // Complete startup
                return;
            }
            if (sender is ItemsControl)
            {
                BuildMenu();
            }
        }

        /// <summary>
        /// Writes the report under CrashReporter in the support directory, named by the current
        /// tick count, before asking the user. Any upload runs on this thread and blocks on
        /// PostAsync(...).Result.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = (Exception)e.ExceptionObject;
            var info = new ExceptionReportInfo()
            {
                // Get stack trace for the exception with source file information
                MainException = exception,
                AppName = GetInstance<Preferences>().getProperty("application.name")
            };
            // Create the report
            var report = ExceptionReportGenerator.CreateExceptionReport(info);
            var directory = Path.Combine(SupportDirectoryFinderFactory.get().find().getAbsolute(), "CrashReporter");
            Directory.CreateDirectory(directory);
            // Store latest report on disk
            File.WriteAllText(Path.Combine(directory, DateTime.Now.Ticks + ".txt"), report.ToString());
            // Ask to send to developer
            var button = dialog.Show(0, false, CrashStrings.DoYouWantToReportTheLastCrash,
                TaskDialogIcon.Information,
                CrashStrings.DoYouWantToReportTheLastCrash,
                string.Format(CrashStrings.TheApplicationHasRecentlyCrashedToHelpImproveItYouCanSendTheCrashLogToTheAuthor.Replace("%@", "{0}"),
                    info.AppName), null, false,
                default(TASKDIALOG_COMMON_BUTTON_FLAGS), null, null,
                new string[] { CrashStrings.Send, CrashStrings.DontSend }, false, false, default(TaskDialogIcon), null, false, null, false, null, false);
            // The upload happens only when the returned button equals the default
            // MESSAGEBOX_RESULT value.
            if (button.Button == default(MESSAGEBOX_RESULT))
            {
                var uri = PreferencesFactory.get().getProperty("website.crash");
                // The revision and OS version are appended as query parameters, and the report
                // travels as the crashlog form field.
                uri +=
                    $"?revision={GetInstance<Preferences>().getProperty("application.revision")}&os={Environment.OSVersion}";
                MultipartFormDataContent content = new MultipartFormDataContent();

                content.Add(new StringContent(report.ToString()), "crashlog");

                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.UserAgent.ParseAdd(
                        $"{GetInstance<Preferences>().getProperty("application.name")}/{GetInstance<Preferences>().getProperty("application.revision")}");
                    var response = client.PostAsync(uri, content).Result;
                }
            }
        }

        private void EnableLoginItem()
        {
            EnableLoginItem(GetInstance<Preferences>().getBoolean("loginitem.enable"));
        }

        private void EnableLoginItem(bool enable)
        {
            if (enable)
            {
                new WindowsApplicationLoginRegistry().register(
                    new ch.cyberduck.core.local.Application(Environment.ProcessPath,
                        GetInstance<Preferences>().getProperty("application.name")));
            }
            else
            {
                new WindowsApplicationLoginRegistry().unregister(
                    new ch.cyberduck.core.local.Application(Environment.ProcessPath,
                        GetInstance<Preferences>().getProperty("application.name")));
            }
        }
        /// <summary>
        /// Both callbacks are kept in fields so the delegates stay referenced for as long as the
        /// updater may call them.
        /// </summary>
        private void InitializeUpdater()
        {
            canShutdownCallback = CanShutdownCallback;
            shutdownRequestCallback = ShutdownRequestCallback;
            WinSparklePeriodicUpdateChecker.SetCanShutdownCallback(canShutdownCallback);
            WinSparklePeriodicUpdateChecker.SetShutdownRequestCallback(shutdownRequestCallback);
            StartUpdater();
        }

        /// <summary>
        /// The menu is enumerated lazily each time it changes, so preference checks are made at
        /// build time. It also sets update so the next open refreshes the menu in place.
        /// </summary>
        private IEnumerable MenuCallback()
        {
            update = true;
            // ReSharper disable TooManyChainedReferences
            var preferences = PreferencesFactory.get();
            // Sync entries and their separator appear only when Sync is available. The history
            // submenu appears only when menu.history.enable is set, and the tray menu always comes
            // last.
            if (Sync.IsAvailable)
            {
                yield return Sync.Menu();
                yield return new Separator();
            }
            yield return Bookmarks.Menu();
            if (preferences.getBoolean("menu.history.enable"))
            {
                yield return new Separator();
                yield return History.Menu();
            }
            yield return new Separator();
            yield return Tray.Menu();
            // ReSharper restore TooManyChainedReferences
        }

        /// <summary>
        /// Marshals to the UI thread synchronously by calling itself through Dispatcher.Invoke,
        /// where CheckAccess then succeeds.
        /// </summary>
        private void MenuChanged()
        {
            if (Dispatcher.CheckAccess())
            {
                callbackMenu.Changed();
            }
            else
            {
                Dispatcher.Invoke(MenuChanged);
            }
        }

        /// <summary>
        /// Clearing update makes BuildMenu take the full re-enumeration branch instead of the
        /// in-place update.
        /// </summary>
        private void RebuildMenu()
        {
            update = false;
            BuildMenu();
        }
        private CallbackMenu callbackMenu;
        private WinSparkle.win_sparkle_can_shutdown_callback_t canShutdownCallback;
        private WinSparkle.win_sparkle_shutdown_request_callback_t shutdownRequestCallback;
        private bool update;

        /// <summary>
        /// Calls to RegisterTrial and StartUpdater are dropped in builds without the RELEASE
        /// symbol, together with the evaluation of their arguments. In those builds
        /// LicenseFactory.find in OnStartup never runs.
        /// </summary>
        [Conditional("RELEASE")]
        private void RegisterTrial(License license)
        {
            GetInstance<ITrialService>().register(license);
        }
        /// <summary>
        /// Disposes only values that implement IDisposable; null and non-disposable values are
        /// passed over without error.
        /// </summary>
        private void SafeReleaseDispose<T>(T value) where T : class =>
            (value as IDisposable)?.Dispose();

        /// <summary>
        /// Called by the updater when it asks the process to exit; it queues the same Shutdown path
        /// as ShutdownApp.
        /// </summary>
        private void ShutdownRequestCallback()
        {
            if (Logger.isDebugEnabled())
            {
                Logger.debug("Shutdown Request by Updater");
            }
            Dispatcher.InvokeAsync(Shutdown);
        }

        [Conditional("RELEASE")]
        private void StartUpdater()
        {
            // Runs an immediate check and schedules later ones only when update.check is on and
            // the updater reports update privileges.
            if (PreferencesFactory.get().getBoolean("update.check"))
            {
                var updater = this.PeriodicUpdater;
                if (updater.hasUpdatePrivileges())
                {
                    updater.check(true);
                    // Schedule automatic background check for later
                    updater.register();
                }
            }
        }

        private sealed class CleanupPrompt : ch.renrinix.mountainduck.sync.cache.LocalCacheCleanupService.Prompt
        {
            // Asked for each sync folder whose bookmark is gone; only the Delete button lets it go to the trash.
            public bool confirm() => dialog.Show(IntPtr.Zero, true, BookmarkStrings.Delete, TaskDialogIcon.None,
                LocalizableStrings.Localize("Move the local sync folder of a deleted bookmark to the Trash?"), null, null, false,
                TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON, null, null, new[] { BookmarkStrings.Delete },
                false, false, TaskDialogIcon.None, null, false, null, false, null, false).Button != MESSAGEBOX_RESULT.IDCANCEL;
        }

        /// <summary>
        /// The in-place refresh used by BuildMenu once the menu exists. Only the bookmark and
        /// history submenus are updated; the sync and tray entries are not.
        /// </summary>
        private void UpdateMenu()
        {
            Bookmarks.UpdateMenu();
            History.UpdateMenu();
        }
    }
}
