using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.ViewModels.Factories;
using ReactiveMarbles.ObservableEvents;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using BookmarkViewModels = ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    /// <inheritdoc />
    /// <summary>
    /// Our analogue to Cyberduck's Bookmark View; It is constructed using multiple view models and exports various properties such as commands and observables that the Bookmark View can observe to react to various user events
    /// </summary>
    [SuppressMessage("ReSharper", "ClassCanBeSealed.Global")]
    public class BookmarkViewModel : ReactiveObject
    {
        
        /// <summary>
        /// An interface that facilitates the ability to store a bookmark persistently; utilized in when the user changes a bookmark and either proceeds to disconnect or connect;
        /// We also utilize this service when the View/Window closes as we don't want to orphan items that are no longer needed/used
        /// </summary>
        private readonly IBookmarkService bookmarks;
        
        /// <summary>
        /// LoginOptions and Credentials backed by the host view model
        /// </summary>
        private readonly CredentialsWrapper credentials;
        /// <summary>
        /// The Source of this wrapper is replaced with fresh login options whenever the protocol
        /// changes.
        /// </summary>
        private readonly LoginOptionsWrapper loginOptions;
        
        private readonly IMountService mount;
        
        private readonly HostPasswordStore passwordStore;

        /// <summary>
        /// Every subscription tied to the window's lifetime goes in here, and OnClose disposes it.
        /// </summary>
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();

        /// <summary>
        /// Null until the first protocol notification, which is how ProtocolChanged tells the
        /// initial load apart from a user change.
        /// </summary>
        private Protocol activeProtocol;
        private bool enabled = true;

        private readonly IEnumerable fields;

        private ObservableAsPropertyHelper<IEnumerable> fieldsHelper;
        #region Commands
        /// <summary>
        /// The command that is fired when the user presses the Apply button; It will save the current values and close the window
        /// </summary>
        public ReactiveCommand<Unit, Unit> Apply { get; }
        
        // ReSharper disable once UnassignedGetOnlyAutoProperty
        public Interaction<Unit, Unit> Closing { get; } = new Interaction<Unit, Unit>();

        /// <summary>
        /// The command that is fired when the user presses the Cancel or Close button; Will cancel any pending actions and proceeds to close the window
        /// </summary>
        public ReactiveCommand<Unit, Unit> Cancel { get; }
        
        /// <summary>
        /// The command that is fired on window close; It will invoke local events, close and dispose
        /// </summary>
        public ReactiveCommand<Unit, Unit> Close { get; }
        
        /// <summary>
        /// The command fired the user presses the Connect or Disconnect button; It always toggles no matter the actual value since it will disable the window until the user retries either
        /// </summary>
        public ReactiveCommand<Unit, Unit> Connect { get; }
        #endregion Commands
        
        /// <summary>
        /// Determines whether the Connect command is available for use; it is public only to facilitate Windows Automation tests
        /// </summary>
        public bool ConnectAvailable { get; }

        /// <summary>
        /// Gets the Credentials view model that looks at both loginOptions and credentials, specifically real-time username/password combinations
        /// </summary>
        public BookmarkViewModels.CredentialsViewModel Credentials { get; }

        /// <summary>
        /// View model we utilize to wrap the IsEnabled Bookmark value
        /// </summary>
        public bool Enabled
        {
            get => enabled;
            set => this.RaiseAndSetIfChanged(ref enabled, value);
        }
        
        /// <summary>
        /// Gets the Encoding view model that tracks the selected encoding and also validates the choice
        /// </summary>
        public BookmarkViewModels.EncodingViewModel Encoding { get; }

        /// <summary>
        /// Gets the Fields view model that we utilize to populate the view's various attributes; i.e. Style a Label
        /// </summary>
        [ObservableAsProperty]
        [SuppressMessage("ReSharper", "CollectionNeverUpdated.Global")]
        // ReSharper disable once InconsistentNaming
        public IEnumerable Fields => fieldsHelper?.Value;
        
        /// <summary>
        /// Gets the actual Bookmark View Model (Host Bookkmark Implementation) that we utilize to Save the host since it acts as a delegation model that is supplied when the user has modified a bookmark's attribute
        /// </summary>
        public BackedHostBridge Host { get; }

        /// <summary>
        /// Gets the labels view model that manages a hosts's labels via observable collections and priority causing frequent change events and restyles, if applicable
        /// </summary>
        // ReSharper disable once UnassignedGetOnlyAutoProperty
        public BookmarkViewModels.LabelsViewModel Labels { get; }

        /// <summary>
        /// Gets the mount options view model that manages a host's mount specific options; this is where Protocols are defined, available and validated
        /// </summary>
        public BookmarkViewModels.MountOptionsViewModel MountOptions { get; }

        /// <summary>
        /// Gets the nickname view model that enables the user to omit the hostname and instead specify a fririendly name that we utilize as a replacement for the otherwise hostname
        /// </summary>
        public BookmarkViewModels.NicknameViewModel Nickname { get; }

        /// <summary>
        /// Gets the path view model that stores the default path
        /// </summary>
        // ReSharper disable once UnassignedGetOnlyAutoProperty
        public BookmarkViewModels.PathViewModel Path { get; }

        /// <summary>
        /// Gets the Protocol view model that facilitates the Protocol combo box in the UI
        /// </summary>
        public BookmarkViewModels.ProtocolSelectorViewModel Protocol { get; }

        /// <summary>
        /// Gets the server view model that handles the hostname/port combinations and validation
        /// </summary>
        public BookmarkViewModels.ServerViewModel Server { get; }
        
        /// <summary>
        /// Gets the timezone view model that holds the Timezone preference of a host
        /// </summary>
        public BookmarkViewModels.TimezoneViewModel Timezone { get; }
        
        /// <summary>
        /// Gets the URL Display view model that facilitates the update of the URL Text box in the UI as the various add.changed, remove.changed and replace.changed events are fired when the user has made changes
        /// </summary>
        public BookmarkViewModels.URLDisplayViewModel URL { get; }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkViewModel"/> class.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="credentials">The credentials.</param>
        /// <param name="loginOptions">The login options.</param>
        /// <param name="factory">The factory.</param>
        /// <param name="passwordStore">The password store.</param>
        /// <param name="bookmarks"></param>
        /// <param name="mount"></param>
        /// <param name="preferences">The preferences.</param>
        public BookmarkViewModel(BackedHostBridge host, CredentialsWrapper credentials, LoginOptionsWrapper loginOptions, IBookmarkViewModelFactory factory, HostPasswordStore passwordStore, IBookmarkService bookmarks, IMountService mount, Preferences preferences)
        {
            Host = host;
            
            this.credentials = credentials;
            this.loginOptions = loginOptions;
            this.passwordStore = passwordStore;
            this.bookmarks = bookmarks;
            this.mount = mount;
            
            Apply = ReactiveCommand.CreateFromTask(OnApply);
            Cancel = ReactiveCommand.CreateFromTask(OnCancel);
            Close = ReactiveCommand.Create(OnClose);
            
            // Only mount events for this bookmark's host count; the stream is shared so the
            // several subscribers below use one upstream subscription.
            var connected = mount.Events().Mounted.Where(x => host.Source.Equals(x)).Publish().RefCount();
            
            // While the window is disabled after Connect, a successful mount for this host closes
            // the window through Cancel, on the dispatcher thread like the unmount path below.
            connected.Where(_ => !Enabled).Select(_ => Unit.Default).ObserveOnDispatcher().InvokeCommand(Cancel).DisposeWith(subscriptions);
            var disconnected = mount.Events().Unmounted.Where(x => host.Source.Equals(x)).Publish().RefCount();
            
            // When this host unmounts, the window is enabled again on the dispatcher thread, since
            // Enabled drives bound controls.
            disconnected.ObserveOnDispatcher().Subscribe(_ => Enabled = true).DisposeWith(subscriptions);
            // Connect can run only while the host is not mounted. The stream starts from the
            // current mount state and then follows mount and unmount events.
            Connect = ReactiveCommand.Create(OnConnect, Observable.Merge(Observable.Return(mount.IsMounted(host.Source)), connected.Select(_ => true), disconnected.Select(_ => false)).Select(x => !x).ObserveOnDispatcher());
            
            ConnectAvailable = preferences.getBoolean("bookmark.connect.override");

            Protocol = factory.CreateProtocolSelector(host);
            Nickname = factory.CreateNickname(host);
            Labels = factory.CreateLabels(host);
            URL = factory.CreateURLDisplay(host, credentials);
            Server = factory.CreateServer(host, credentials);
            Credentials = factory.CreateCredentials(credentials, loginOptions);
            Path = factory.CreatePath(host);
            Encoding = factory.CreateEncoding(host);
            Timezone = factory.CreateTimezone(host);
            MountOptions = factory.CreateMountOptions(host);
            
            var protocolChanged = Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                h => loginOptions.PropertyChanged += h, 
                h => loginOptions.PropertyChanged -= h);
            
            // WhenAnyValue fires right away with the current protocol, so activeProtocol and
            // loginOptions are set during construction.
            host.WhenAnyValue(x => x.Protocol).Subscribe(ProtocolChanged).DisposeWith(subscriptions);

            // The stored password is looked up again whenever the login options, the username or
            // the hostname change, because the keychain lookup depends on them.
            Observable.Merge(
                protocolChanged.Select(_ => Unit.Default),
                credentials.WhenAnyValue(x => x.Username).Select(_ => Unit.Default),
                host.WhenAnyValue(x => x.Hostname).Select(_ => Unit.Default))
                .Subscribe(_ => FindPassword()).DisposeWith(subscriptions);
        }
        #endregion Constructors

        /// <summary>
        /// When the protocol changes, moves the host to the new protocol's defaults. A hostname or
        /// path is kept only when the user had changed it away from the old default and the new
        /// protocol lets it be configured.
        /// </summary>
        private void DiffProtocol(Protocol nextProtocol)
        {
            var hostname = Host.Hostname;

            var isHostDefault = string.Equals(hostname, activeProtocol.getDefaultHostname());
            var isPathDefault = string.Equals(Host.DefaultPath, activeProtocol.getDefaultPath());
            var isInvalidHostname = string.IsNullOrWhiteSpace(hostname);

            var isNotConfigurableHostChange = !activeProtocol.isHostnameConfigurable() || !nextProtocol.isHostnameConfigurable();

            // A blank hostname, an unchanged default, or a switch to or from a protocol whose
            // hostname can't be configured all take the new default hostname.
            if (isNotConfigurableHostChange || isInvalidHostname || isHostDefault)
            {
                Host.Hostname = nextProtocol.getDefaultHostname();
            }

            // The port is always reset, even if the user had entered a custom one.
            Host.Port = nextProtocol.getDefaultPort();

            if (isPathDefault || !nextProtocol.isPathConfigurable())
            {
                Host.DefaultPath = nextProtocol.getDefaultPath();
            }

            if (!nextProtocol.isAnonymousConfigurable())
            {
                // Anonymous login is switched off when the new protocol does not allow it to be
                // configured.
                credentials.Anonymous = false;
            }            
        }
        
        private void FindPassword()
        {
            // Anonymous logins always get an empty password instead of a keychain lookup.
            credentials.Password = credentials.Anonymous ? string.Empty : passwordStore.findLoginPassword(Host.Store);
        }

        private Task OnApply()
        {
            Save();
            // Saving comes first, so the close path only runs after the bookmark has been
            // persisted.
            return OnCancel();
        }

        async private Task OnCancel()
        {
            // Subscriptions are released before the view is asked to close.
            OnClose();
            await Closing.Handle(Unit.Default);
        }

        [SuppressMessage("ReSharper", "AsyncVoidLambda")]
        private void OnClose()
        {
            // The bookmark service is told the editor for this host has closed before the
            // subscriptions are disposed.
            bookmarks.Closed(Host.Source);
            
            subscriptions.Dispose();
        }

        private void OnConnect()
        {
            // The bookmark is saved before mounting, so the mount uses the values currently shown.
            Save();
            
            Enabled = false; // basically they click connect; Don't disable save since we are still connecting and may want to abort disconnect the last bookkmark
                             // or the mounting host hasn't been mounted/unmounted yet; Instead disable the window and all its controls disabling the view model and preventing user input
            mount.Mount(Host.Source);
        }

        private void ProtocolChanged(Protocol nextProtocol)
        {
            // Skipped on the first notification, so an existing bookmark's hostname, port and path
            // are not overwritten with defaults.
            if (activeProtocol != null) // dirty
            {
                DiffProtocol(nextProtocol);
            }

            // The login options are rebuilt for the new protocol, which also sets off a password
            // lookup through protocolChanged.
            loginOptions.Source = new LoginOptions(nextProtocol);
            activeProtocol = nextProtocol;
        }

        /// <summary>
        /// Saves the change; called when the user proceeds to connect(); not disconnect; or when the user applies the current values without connecting/disconnecting
        /// </summary>
        private void Save()
        {
            Host.Save();

            // persist password to keychain/hdd
            if (loginOptions.Keychain && !credentials.Anonymous && !string.IsNullOrWhiteSpace(credentials.Password))
            {
                // The password is stored only when the keychain option is on, the login is not
                // anonymous and a non-blank password was entered.
                passwordStore.save(Host.Source);
            }
            
            // New bookmarks are added; an existing one raises an item-changed notification so
            // listeners refresh it.
            if (!bookmarks.Bookmarks.Contains(Host.Source))
            {
                bookmarks.Bookmarks.Add(Host.Source);
            }
            else
            {
                bookmarks.Bookmarks.Source.collectionItemChanged(Host.Source);
            }
        }
    }
}
