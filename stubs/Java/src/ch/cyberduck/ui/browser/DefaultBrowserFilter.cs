// Stand-in for the ch.cyberduck core library (DefaultBrowserFilter: hides files whose name matches the "browser.hidden.regex" preference).
using System.Text.RegularExpressions;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.ui.browser
{
    public class DefaultBrowserFilter
    {
        private readonly Regex pattern;

        public DefaultBrowserFilter()
        {
            var regex = PreferencesFactory.get().getProperty("browser.hidden.regex");
            pattern = string.IsNullOrEmpty(regex) ? null : new Regex(regex);
        }

        public bool accept(Path file) => pattern == null || !pattern.IsMatch(file.getName());
    }
}
