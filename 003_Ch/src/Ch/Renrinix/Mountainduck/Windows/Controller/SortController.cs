/*
 * Provides the "Sort by" submenu for bookmarks and stores the chosen sort key in the
 * "bookmark.sort" preference. The three checkable items carry the preference values as their Tag.
 * Clicking an item or running SortCommand goes through the SortProperty setter. The setter saves
 * the value, updates the check marks, raises PropertyChanged and asks the application service to
 * rebuild its menu.
 */
using ch.renrinix.mountainduck.windows.Controls;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class SortController : AppController, ISortService, IMenu, INotifyPropertyChanged
    {
        private readonly IAppService appService;
        public override org.apache.logging.log4j.Logger Log { get; } = org.apache.logging.log4j.LogManager.getLogger("SortController");

        public event PropertyChangedEventHandler PropertyChanged;
        private readonly MenuItem sortMenuItem = new MenuItem() { Header = MainStrings.SortBy };

        private Command<string> sortCommand;
        /// <summary>
        /// The command is created on first access and sets SortProperty to its string parameter,
        /// the same path a menu click takes.
        /// </summary>
        public Command<string> SortCommand => sortCommand ?? (sortCommand = new Command<string>(s => SortProperty = s));

        public string SortProperty
        {
            // No backing field is used: every read goes to preferences, so an outside change to
            // the preference is reflected on the next read.
            get => Preferences.getProperty("bookmark.sort");
            set
            {
                Preferences.setProperty("bookmark.sort", value);
                UpdateChecked();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SortProperty)));
                appService.RebuildMenu();
            }
        }

        public SortController(IAppService appService)
        {
            this.appService = appService;
            // StaysOpenOnClick keeps the submenu open after a choice, so the moved check mark
            // stays visible.
            var nick = new MenuItem() { Header = MainStrings.Nickname, IsCheckable = true, StaysOpenOnClick = true, Tag = "nickname" };
            sortMenuItem.Items.Add(nick);
            var host = new MenuItem() { Header = MainStrings.Hostname, IsCheckable = true, StaysOpenOnClick = true, Tag = "hostname" };
            sortMenuItem.Items.Add(host);
            var prot = new MenuItem() { Header = MainStrings.Protocol, IsCheckable = true, StaysOpenOnClick = true, Tag = "protocol" };
            sortMenuItem.Items.Add(prot);
            nick.Click += SortByMenuItem_Click;
            host.Click += SortByMenuItem_Click;
            prot.Click += SortByMenuItem_Click;
            // Runs after all three items are added, so the initial check mark matches the stored
            // preference.
            UpdateChecked();
        }

        IEnumerable IMenu.Menu()
        {
            // The menu item is yielded only while "menu.sort.enable" is true. Otherwise the
            // enumeration is empty.
            if (Preferences.getBoolean("menu.sort.enable"))
            {
                yield return sortMenuItem;
            }
        }

        void IMenu.UpdateMenu() { }

        private void SortByMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked item's Tag holds the preference value, for example "hostname".
            SortProperty = (string)((FrameworkElement)sender).Tag;
        }

        private void UpdateChecked()
        {
            // Every item is unchecked first and only the one whose Tag equals the preference is
            // checked again. If the stored value matches no tag, or is null, no item stays
            // checked.
            foreach (MenuItem x in sortMenuItem.Items)
            {
                x.IsChecked = false;
                if (x.Tag.Equals(SortProperty))
                {
                    x.IsChecked = true;
                }
            }
        }
    }
}
