// The Explorer overlay icons of files on a filesystem.
namespace ch.renrinix.mountainduck.nativity
{
    public class FileIconService
    {
        private readonly System.Collections.Generic.List<ch.cyberduck.core.BackgroundStatusListener> listeners =
            new System.Collections.Generic.List<ch.cyberduck.core.BackgroundStatusListener>();

        public FileIconService withListener(ch.cyberduck.core.BackgroundStatusListener listener)
        {
            listeners.Add(listener);
            return this;
        }
    }
}
