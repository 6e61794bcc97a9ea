/*
 * Menu entry for one bookmarked host that, while activated, binds its XAML elements to a host view
 * model with ReactiveUI. Labels, button visibility, the protocol icon and the status icon follow
 * the view model. Icon width and label visibility follow the shared icon size provider and the
 * host preferences. Every subscription goes to the activation disposer, so it is dropped on
 * deactivation.
 */
using Ch.Cyberduck.Core.Refresh.Services;
using ch.renrinix.mountainduck.windows.Services;
using ch.renrinix.mountainduck.windows.ViewModels;
using ch.renrinix.mountainduck.windows.Views;
using Splat;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;

namespace ch.renrinix.mountainduck.windows.Controls {
    /// <summary>
    /// Interaction logic for HostMenuItem.xaml
    /// </summary>
    public partial class HostMenuItem : HostMenuItemBase
    {
        public const int LargeBookmarkSize = 64;
        public const int MediumBookmarkSize = 32;
        public const int SmallBookmarkSize = 16;

        /// <summary>
        /// Resolved once from the Splat locator when the type is first used and shared by all
        /// instances, so the provider must be registered before the first HostMenuItem is created.
        /// </summary>
        private static readonly WpfIconProvider iconProvider = Locator.Current.GetService<WpfIconProvider>();

        public HostMenuItem()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // Data context
                d(this.OneWayBind(ViewModel, vm => vm.Name, v => v.Name.Text));
                d(this.OneWayBind(ViewModel, vm => vm.Server, v => v.Server.Text));
                d(this.OneWayBind(ViewModel, vm => vm.User, v => v.User.Text));

                d(this.OneWayBind(ViewModel, vm => vm.Editable, v => v.Edit.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.OpenInTerminalAvailable, v => v.OpenTerminal.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.RevealWebUrlAvailable, v => v.RevealWebUrl.Visibility));

                var iconSizeProvider = BookmarkMenuIconSizeProvider.Instance;
                // bind image size & icon to icon sizeProvider
                var iconSize = iconSizeProvider.WhenAnyValue(v => v.HostMenuIconWidth);
                // Switch drops the previous view model's Host stream whenever ViewModel changes.
                // CombineLatest rebuilds the icon when either the host or the width changes, and
                // emits only once both have produced a value.
                d(this.WhenAnyValue(v => v.ViewModel).WhereNotNull().Select(vm => vm.WhenAnyValue(x => x.Host)).Switch()
                    .CombineLatest(iconSize, (h, s) => iconProvider.GetIcon(h.getProtocol(), s))
                    .BindTo(Image, v => v.Source));
                d(iconSize.BindTo(Image, v => v.Width));

                // status icon
                d(this.OneWayBind(ViewModel, vm => vm.Session, v => v.IconImage.Source,
                    ProtocolStatusConverter.Find));
                // show/hode labels depending on icon size
                d(iconSizeProvider
                    .WhenAnyValue(v => v.IsSmall)
                    .BindTo(Name, v => v.Visibility));
                // The server label shows only at medium size with the hostname preference on. The
                // preference is read each time the size flag emits, not observed, so changing it
                // alone does not update the label.
                d(iconSizeProvider
                    .WhenAnyValue(v => v.IsMedium)
                    .Select(x => HostViewModel.Preferences.HostnameVisible && x)
                    .BindTo(Server, v => v.Visibility));
                // Same rule for the user label, using the large size and the username preference.
                d(iconSizeProvider
                    .WhenAnyValue(v => v.IsLarge)
                    .Select(x => HostViewModel.Preferences.UsernameVisible && x)
                    .BindTo(User, v => v.Visibility));

                // commands
                d(this.OneWayBind(ViewModel, vm => vm.Mount, v => v.Connect.Command));
                d(this.OneWayBind(ViewModel, vm => vm.Unmount, v => v.Disconnect.Command));
                d(this.OneWayBind(ViewModel, vm => vm.Reveal, v => v.Show.Command));
                d(this.OneWayBind(ViewModel, vm => vm.RevealWebUrl, v => v.RevealWebUrl.Command));
                d(this.OneWayBind(ViewModel, vm => vm.Terminal, v => v.OpenTerminal.Command));
                d(this.OneWayBind(ViewModel, vm => vm.Edit, v => v.Edit.Command));
                d(this.OneWayBind(ViewModel, vm => vm.Delete, v => v.Delete.Command));
            });
        }
    }
}
