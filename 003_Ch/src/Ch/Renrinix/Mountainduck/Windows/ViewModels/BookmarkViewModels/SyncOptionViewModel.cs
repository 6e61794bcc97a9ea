/*
 * Holds a ConnectMode value and a display name, both set once in the constructor and read-only
 * afterwards.
 */
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    public class SyncOptionViewModel
    {
        public SyncOptionViewModel(ConnectMode mode, string name)
        {
            Mode = mode;
            Name = name;
        }

        public ConnectMode Mode { get; }

        public string Name { get; }
    }
}
