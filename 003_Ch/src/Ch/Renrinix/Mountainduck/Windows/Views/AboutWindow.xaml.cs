/*
 * Fills the about window's title, product name and version text from the preferences; the version
 * is followed by the revision in parentheses.
 */
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.windows.Views
{
    public partial class AboutWindow
    {
        public AboutWindow()
        {
            InitializeComponent();
            var preferences = PreferencesFactory.get();
            Title = Localization.About;
            Product.Text = preferences.getProperty("application.name");
            Version.Text = $"{preferences.getProperty("application.version")} ({preferences.getProperty("application.revision")})";
        }
    }
}
