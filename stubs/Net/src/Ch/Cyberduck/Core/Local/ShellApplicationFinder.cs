// Stand-in for the core library's Windows local services: describes a program by its executable's file description.
using System.Diagnostics;
using System.IO;
using ch.cyberduck.core.local;

namespace Ch.Cyberduck.Core.Local
{
    public class ShellApplicationFinder : ApplicationFinder
    {
        public Application getDescription(string application)
        {
            if (application == null || !File.Exists(application)) {
                return Application.notfound;
            }
            var description = FileVersionInfo.GetVersionInfo(application).FileDescription;
            return new Application(application, string.IsNullOrEmpty(description) ? System.IO.Path.GetFileNameWithoutExtension(application) : description);
        }
    }
}
