/*
 * Sets up the General preferences tab: the update-check and history boxes start from a stored
 * boolean and write it back on each click through Bind. A history click also rebuilds the menu.
 * The login-item box only reads its preference and hands clicks to the app service.
 */
using System.Windows.Controls;
using ch.renrinix.mountainduck.windows.Services.Interfaces;

namespace ch.renrinix.mountainduck.windows.Views.Preferences
{
    using Preferences = ch.cyberduck.core.preferences.Preferences;

    public partial class GeneralPage
    {
        public string Title => "General";

        public GeneralPage(Preferences preferences, IAppService appService)
        {
            InitializeComponent();
            LoginItem.IsChecked = preferences.getBoolean("loginitem.enable");
            LoginItem.Click += (s, e) => appService.ApplyLoginItem(LoginItem.IsChecked == true);
            Bind(UpdateCheck, preferences, "update.check");
            Bind(History, preferences, "menu.history.enable");
            History.Click += (s, e) => appService.RebuildMenu();
        }

        private static void Bind(CheckBox box, Preferences preferences, string property)
        {
            box.IsChecked = preferences.getBoolean(property);
            box.Click += (s, e) => preferences.setProperty(property, box.IsChecked == true);
        }
    }
}
