/*
 * Owns the bookmark list and builds the tray menu from it. The core bookmark collection is wrapped
 * in an observable collection and a derived collection of HostViewModel objects sorted by the
 * current sort key, and changes to either trigger a menu rebuild through the app service. Edit
 * windows are tracked per host so that each bookmark has at most one open. The menu is built
 * lazily: a fixed head (new connection, sort menu, optional search box) is followed by unlabeled
 * bookmarks and one submenu per label. Label group view models are created during that build, then
 * reused when mount state changes are reported through Updated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ch.cyberduck.core;
using ch.cyberduck.core.diagnostics;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.Controls;
using ch.renrinix.mountainduck.windows.Events;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.Utilities;
using ch.renrinix.mountainduck.windows.ViewModels;
using ch.renrinix.mountainduck.windows.ViewModels.Factories;
using ch.renrinix.mountainduck.windows.Views;
using java.util;
using org.apache.logging.log4j;
using Ch.Cyberduck.Core.TaskDialog;
using org.apache.logging.log4j.message;
using ReactiveUI;
using Splat;
using Windows.Win32;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DependencyObject = System.Windows.DependencyObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using IDialogService = ch.renrinix.mountainduck.windows.Services.Interfaces.IDialogService;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Separator = System.Windows.Controls.Separator;
using UserControl = System.Windows.Controls.UserControl;
using static ch.renrinix.mountainduck.windows.i18n.BookmarkStrings;
using static ch.renrinix.mountainduck.windows.i18n.LocalizableStrings;
using static ch.renrinix.mountainduck.windows.i18n.MainStrings;
using static Windows.Win32.PInvoke;
using Host = ch.cyberduck.core.Host;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class BookmarkController : AppController, IBookmarkService, IMenu, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        
        private readonly IAppService appService;
        private readonly IDialogService dialogService;
        private readonly RateLimit searchLimit;
        private readonly IServiceProvider services;
        private readonly ISortService sortService;

        /// <summary>
        /// Label group view models keyed by label text. They are filled only while the menu is
        /// enumerated, so a label has no entry until its submenu has been built once.
        /// </summary>
        private readonly Dictionary<string, HostGroupViewModel> hostGroups = new Dictionary<string, HostGroupViewModel>();

        private readonly MenuItem newConnectionMenuItem = new MenuItem
        {
            Header = OpenConnection,
        };

        /// <summary>
        /// One edit window per host. An entry is added when a window is created and removed only
        /// when the window reports back through IBookmarkService.Closed.
        /// </summary>
        private readonly Dictionary<Host, BookmarkWindow> openedBookmarks = new Dictionary<Host, BookmarkWindow>();

        private readonly SearchBoxMenuItem searchBox = new SearchBoxMenuItem();

        public BookmarkController(IDialogService dialogService, ISortService sortService, IAppService appService, IServiceProvider services)
        {
            this.dialogService = dialogService;
            this.sortService = sortService;
            this.appService = appService;
            this.services = services;
            Bookmarks = new CyberduckCollection<AbstractHostCollection, Host>(Backing);
            Bookmarks.PropertyChanged += Bookmarks_PropertyChanged;
            BookmarkViewModels = new DerivedCyberduckCollection<Host, HostViewModel>(Bookmarks, h => new HostViewModel(h, true), GetSortProperty);
            newConnectionMenuItem.Click += NewConnectionMenuItem_Click;
            // Search box text changes and clicks reach RebuildMenu only through this rate limiter,
            // not directly.
            searchLimit = new RateLimit(appService.RebuildMenu, 500, CancellationToken.None);
            searchBox.AddHandler(TextBoxBase.TextChangedEvent, new RoutedEventHandler(SearchBox_TextChanged));
            searchBox.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(SearchBox_Click));
        }

        public override Logger Log { get; } = LogManager.getLogger(nameof(BookmarkController));

        public bool BookmarksAvailable => Bookmarks.Count > 0;

        public bool BookmarksUnavailable => Bookmarks.Count == 0;

        public CyberduckCollection<AbstractHostCollection, Host> Bookmarks { get; }

        public DerivedCyberduckCollection<Host, HostViewModel> BookmarkViewModels { get; }

        /// <summary>
        /// Bookmark collection provided by the core
        /// </summary>
        public AbstractHostCollection Backing { get; } = BookmarkCollection.defaultCollection();

        public Host CreateBookmark()
        {
            return new Host(ProtocolFactory.get().forName(Preferences.getProperty("connection.protocol.default")));
        }

        /// <summary>
        /// Show a message box prompting the user to confirm deletion of the bookmark.
        /// If the user confirms, deletes the bookmark and removes it from the list.
        /// </summary>
        /// <param name="host">Bookmark to delete</param>
        public bool DeleteBookmark(Host host)
        {
            // Shows a custom Delete button next to the common Cancel button. Any result other than
            // IDCANCEL counts as confirmation.
            if (dialogService.Show(IntPtr.Zero, true, i18n.LocalizableStrings.DeleteBookmark, TaskDialogIcon.None,
                host.getNickname(), DoYouWantToDeleteTheSelectedBookmark, null, false,
                Windows.Win32.UI.Controls.TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON, null, null, new[] { Delete },
                false, false, TaskDialogIcon.None, null, false, null, false, null, false).Button == Windows.Win32.UI.WindowsAndMessaging.MESSAGEBOX_RESULT.IDCANCEL)
            {
                return false;
            }
            // An edit window still open for the bookmark is closed before the bookmark is removed
            // from the collection.
            if (openedBookmarks.TryGetValue(host, out var view))
            {
                view.Close();
            }
            Bookmarks.Remove(host);
            return true;
        }

        /// <summary>
        /// Show a new edit bookmark window, or display it if it is already open
        /// </summary>
        /// <param name="host">Bookmark to edit</param>
        public void EditBookmark(Host host)
        {
            // Reuses the tracked window if one exists, so a second edit request only brings the
            // window to the front.
            if (!openedBookmarks.TryGetValue(host, out var view))
            {
                var factory = Locator.Current.GetService<IBookmarkViewModelFactory>();
                var hostBridge = new BackedHostBridge(host);
                var credentialsWrapper = factory.CreateCredentialsWrapper(hostBridge.Credentials);
                // A login options wrapper is built here with null.
                var options = new LoginOptionsWrapper(null);
                var bookmarkViewModel = factory.Create(
                    hostBridge,
                    credentialsWrapper,
                    options,
                    factory);
                view = (BookmarkWindow)ViewLocator.Current.ResolveView(bookmarkViewModel);
                view.ViewModel = bookmarkViewModel;
                // Registered before showing, so a repeated EditBookmark call during showing finds
                // this window.
                openedBookmarks[host] = view;
            }
            view.Show();
            view.Activate();
        }

        /// <summary>
        /// Load the bookmarks from the persistent collection
        /// </summary>
        public void Load()
        {
            try
            {
                // An AccessDeniedException is logged at debug level and otherwise ignored, leaving
                // the collection with whatever load produced.
                Backing.load();
            }
            catch (AccessDeniedException e)
            {
                Log.debug(e.Message, e);
            }
            // Subscribed after loading, so changes made while loading do not each trigger a menu
            // rebuild through this handler.
            BookmarkViewModels.CollectionChanged += BookmarkViewModels_CollectionChanged;
        }

        public Host Lookup(string identifier)
        {
            return Backing.lookup(identifier);
        }

        public void Updated(Host host)
        {
            // The null-conditional tolerates a host that has no view model. The loop then
            // refreshes mount state only for label groups already created by a menu build, and
            // skips empty labels.
            BookmarkViewModels.Find(host)?.Changed();
            foreach (string label in JavaSet<string>.Select(host.getLabels()))
            {
                if (!string.IsNullOrEmpty(label) && TryGetHostGroup(label, out var groupViewModel))
                {
                    groupViewModel.MountStateChanged();
                }
            }
        }

        void IBookmarkService.Closed(Host bookmark)
        {
            openedBookmarks.Remove(bookmark);
        }

        /// <summary>
        /// Order: new connection item, sort menu, then a separator and, if the preference is on,
        /// the search box (both only when bookmarks exist). The CreateMenuItems sequence is yielded
        /// as a single last element, not flattened.
        /// </summary>
        IEnumerable IMenu.Menu()
        {
            yield return newConnectionMenuItem;
            yield return sortService.Menu();
            if (BookmarksAvailable)
            {
                yield return new Separator();
                if (Preferences.getBoolean("menu.search.enable"))
                {
                    yield return searchBox;
                }
            }
            yield return CreateMenuItems();
        }

        /// <summary>
        /// Refreshes each bookmark's view model without rebuilding the menu structure.
        /// </summary>
        void IMenu.UpdateMenu()
        {
            if (BookmarksAvailable)
            {
                foreach (HostViewModel hostViewModel in BookmarkViewModels)
                {
                    hostViewModel.Changed();
                }
            }
        }

        private void Bookmarks_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is cast to Host, so this handler expects property changes raised for
            // individual bookmarks.
            BookmarkViewModels.Find((Host)sender).Changed();
            appService.RebuildMenu();
        }

        private void BookmarkViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keep in sync with menu
            appService.RebuildMenu();
        }

        /// <summary>
        /// Create a menu item for each bookmark without label, followed by a sub menu for each label.
        /// </summary>
        private IEnumerable CreateMenuItems()
        {
            var filter = HostFilter.NONE;
            // Whitespace-only search text is treated as no search, so the NONE filter keeps every
            // bookmark.
            if (!string.IsNullOrWhiteSpace(searchBox.SearchText))
            {
                filter = new BookmarkSearchFilter(searchBox.SearchText);
            }
            var javaMap = Backing.groups(ch.cyberduck.core.HostGroups.LABELS, filter, BookmarkSortingComparators.getComparator());
            var groups = new SortedList<string, HashSet<Host>>();
            foreach (var entry in JavaMap<string, List>.Select(javaMap))
            {
                // The HashSet keeps a host from appearing twice under the same label if the core
                // map lists it more than once.
                if (!groups.TryGetValue(entry.Key, out var hosts))
                {
                    groups[entry.Key] = hosts = new HashSet<Host>();
                }
                foreach (Host host in JavaList<Host>.Select(entry.Value))
                {
                    hosts.Add(host);
                }
            }
            if (groups.TryGetValue(string.Empty, out var unlabeledHosts))
            {
                foreach (var viewModel in unlabeledHosts.OrderBy(GetSortProperty).Select(BookmarkViewModels.Find))
                    yield return new HostMenuItem { ViewModel = viewModel };
            }
            groups.Remove(string.Empty);
            var staleGroups = new HashSet<string>(hostGroups.Keys);
            foreach (var entry in groups)
            {
                var viewModel = GetOrCreateHostGroup(entry.Key);
                staleGroups.Remove(entry.Key);
                // The group's Hosts list is cleared and refilled on every build, so it mirrors the
                // hosts that passed the latest search filter.
                viewModel.Hosts.Clear();
                var menuItem = new HostGroupMenuItem { DataContext = viewModel };
                foreach (var hostViewModel in entry.Value.OrderBy(GetSortProperty).Select(BookmarkViewModels.Find))
                {
                    viewModel.Hosts.Add(hostViewModel);
                    menuItem.Items.Add(new HostMenuItem
                    {
                        ViewModel = hostViewModel
                    });
                }
                yield return menuItem;
            }
        }

        private HostGroupViewModel GetOrCreateHostGroup(string key)
        {
            if (!TryGetHostGroup(key, out var viewModel))
            {
                hostGroups[key] = viewModel = new HostGroupViewModel(key);
            }
            return viewModel;
        }

        /// <summary>
        /// Sort key of the bookmark for the selected sort property
        /// </summary>
        private string GetSortProperty(Host host)
        {
            // Only these three sort properties are supported. Any other value throws, which breaks
            // both view model sorting and menu building.
            switch (sortService.SortProperty)
            {
                case "nickname":
                    return host.getNickname();
                case "hostname":
                    return host.getHostname();
                case "protocol":
                    return host.getProtocol().getIdentifier();
            }
            throw new NotSupportedException();
        }

        private void NewConnectionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ((IAppService)App).NewBookmark();
        }

        private void SearchBox_Click(object sender, RoutedEventArgs e)
        {
            searchLimit.Invoke(false, true);
        }

        private void SearchBox_TextChanged(object sender, RoutedEventArgs e)
        {
            searchLimit.Invoke();
        }

        private bool TryGetHostGroup(string key, out HostGroupViewModel groupViewModel)
        {
            return hostGroups.TryGetValue(key, out groupViewModel);
        }
    }
}
