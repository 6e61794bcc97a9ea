// Stand-in for the core library's Windows URL handler: registers a program for URL schemes under the user's classes.
using ch.cyberduck.core.local;
using ch.cyberduck.core.urlhandler;
using Microsoft.Win32;

namespace Ch.Cyberduck.Core.Urlhandler
{
    public class URLSchemeHandlerConfiguration : SchemeHandler
    {
        public void setDefaultHandler(Application application, java.util.List schemes)
        {
            for (var i = 0; i < schemes.size(); i++) {
                using (var key = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{schemes.get(i)}")) {
                    key.SetValue(string.Empty, $"URL:{application.getName()}");
                    key.SetValue("URL Protocol", string.Empty);
                    using (var command = key.CreateSubKey(@"shell\open\command")) {
                        command.SetValue(string.Empty, $"\"{application.getIdentifier()}\" \"%1\"");
                    }
                }
            }
        }
    }
}
