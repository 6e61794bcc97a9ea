/*
 * Builds the preferences window: sets a localized title, then adds the injected General page as a
 * tab headed by its Title.
 */
using System.Windows.Controls;
using ch.renrinix.mountainduck.windows.Views.Preferences;

namespace ch.renrinix.mountainduck.windows.Views
{
    public partial class PreferencesWindow
    {
        public PreferencesWindow(GeneralPage general)
        {
            InitializeComponent();
            Title = i18n.MainStrings.Preferences;
            Pages.Items.Add(new TabItem { Header = general.Title, Content = general });
        }
    }
}
