/*
 * Wraps one bookmarked host for a menu or list, exposing its name, server, user and protocol along
 * with lazily created commands for delete, edit, mount, unmount, reveal, terminal and web URL.
 * Whether these commands can run is read live from the host's registered filesystem session and
 * from menu preferences. Callers invoke Changed after a mount change, and it re-evaluates all
 * commands and refreshes every bound property on the dispatcher.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.windows.Controls;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ReactiveUI;
using Splat;
   
namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class HostViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private readonly IBookmarkService bookmarks;
        private readonly IMountService mounts;
        private readonly IProtocolsService protocols;
        private readonly IDispatch dispatch;

        private Command deleteCommand;
        
        private Command editCommand;
        
        private Command mountCommand;
        
        private Command revealCommand;
        
        private Command revealWebUrl;
        
        private Command terminalCommand;

        private Command unmountCommand;

        /// <summary>
        /// Menu switches are read once from the Splat service locator on the first use of this
        /// class, then stay fixed for the process.
        /// </summary>
        public static class Preferences
        {
            public static bool CanDeleteConnected { get; }
            
            public static bool EditEnabled { get; }

            public static bool HostnameVisible { get; }

            public static bool UsernameVisible { get; }

            public static bool WebUrlEnabled { get; }
            
            static Preferences()
            {
                var preferences = Locator.Current.GetService<ch.cyberduck.core.preferences.Preferences>();
                CanDeleteConnected = preferences.getBoolean("menu.bookmark.connected.delete.enable");
                WebUrlEnabled = preferences.getBoolean("menu.bookmark.weburl.enable");
                EditEnabled = preferences.getBoolean("menu.bookmark.edit.enable");
                HostnameVisible = preferences.getBoolean("menu.bookmark.hostname.enable");
                UsernameVisible = preferences.getBoolean("menu.bookmark.username.enable");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The host is force-disconnected only when the bookmark service reports the delete
        /// succeeded. A mounted host can be deleted only if the preference allows it.
        /// </summary>
        public Command Delete => deleteCommand ?? (deleteCommand = new Command(
                                      () =>
                                      {
                                          if (bookmarks.DeleteBookmark(Host))
                                              mounts.Disconnect(Host, forceRemoval: true);
                                      },
                                      () => !mounts.IsMounted(Host) || Preferences.CanDeleteConnected));

        public Command Edit => editCommand ?? (editCommand = new Command(
                                   () =>
                                   {
                                       bookmarks.EditBookmark(Host);
                                   },
                                   () => Editable)); 

        public bool Editable { get; }

        public Host Host { get; }

        /// <summary>
        /// Mount is offered only while no filesystem is registered for the host. Reveal, Terminal
        /// and Unmount need a registered session that is not closed.
        /// </summary>
        public Command Mount => mountCommand ?? (mountCommand = new Command(() => mounts.Mount(Host), () => Session == null));

        /// <summary>
        /// In WPF a single underscore marks an access key, so each one is doubled to show it
        /// literally.
        /// </summary>
        public string Name => BookmarkNameProvider.toString(Host).Replace("_", "__");

        public bool OpenInTerminalAvailable { get; }

        public ProtocolViewModel Protocol => protocols.Find(Host.getProtocol());

        public Command Reveal => revealCommand ?? (revealCommand = new Command(() => mounts.Reveal(Host), () => Session != null && Session.getMountStatus() != Filesystem.State.closed ));

        public Command RevealWebUrl =>
            revealWebUrl ?? (revealWebUrl =
                new Command(() => BrowserLauncherFactory.get().open(WebUrlProvider.toUrl(Host).getUrl()), () => RevealWebUrlAvailable));

        public bool RevealWebUrlAvailable { get; }

        public string Server => Host.getHostname();

        /// <summary>
        /// The registry is queried on every read, so command checks always see the current mount
        /// rather than a cached session.
        /// </summary>
        public Filesystem Session => FilesystemMountRegistry.get().get(Host);

        public Command Terminal => terminalCommand ?? (terminalCommand = new Command(() => mounts.Terminal(Host), () => Session != null && Session.getMountStatus() != Filesystem.State.closed));

        public Command Unmount => unmountCommand ?? (unmountCommand = new Command(
                                    () => mounts.Disconnect(Host, forceRemoval: false),
                                    () => Session != null && Session.getMountStatus() != Filesystem.State.closed));

        public string User => Host.getCredentials().getUsername();

        public WebUrlProvider WebUrlProvider { get; }

        public HostViewModel(Host host, bool editable)
        {
            Host = host;
            // The edit menu preference can veto editing even when the caller allows it.
            Editable = editable && Preferences.EditEnabled;
            // Only SFTP hosts offer the terminal action.
            OpenInTerminalAvailable = Host.getProtocol().getType() == ch.cyberduck.core.Protocol.Type.sftp;
            WebUrlProvider = (WebUrlProvider) Host.getProtocol().getFeature(typeof(WebUrlProvider));
            // The web URL action needs both the preference and a protocol that supplies a
            // WebUrlProvider.
            RevealWebUrlAvailable = Preferences.WebUrlEnabled && WebUrlProvider != null;
            
            // Services are resolved from the application container at construction instead of
            // being passed in.
            mounts = App.GetInstance<IMountService>();
            bookmarks = App.GetInstance<IBookmarkService>();
            protocols = App.GetInstance<IProtocolsService>();
            dispatch = App.GetInstance<IDispatch>();
        }

        public void Changed()
        {
            // Runs on the dispatcher, because command and binding notifications must be raised on
            // the UI thread.
            dispatch.Invoke(ChangedInternal);
        }
        
        private void ChangedInternal()
        {
            Delete.RaiseExecuteChanged();
            Edit.RaiseExecuteChanged();
            Mount.RaiseExecuteChanged();
            Reveal.RaiseExecuteChanged();
            RevealWebUrl.RaiseExecuteChanged();
            Terminal.RaiseExecuteChanged();
            Unmount.RaiseExecuteChanged();
            
            // An empty property name tells WPF bindings that every property may have changed.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(string.Empty));
        }
    }
}
