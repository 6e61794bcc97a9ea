// Stand-in for the core library's WPF layer: reports changes to the connection profiles in the support folder's Profiles folder.
using System;
using System.IO;
using ch.cyberduck.core;

namespace Ch.Cyberduck.Core.Refresh.Services
{
    public class ProfileListObserver
    {
        private readonly FileSystemWatcher watcher;

        public ProfileListObserver()
        {
            var folder = LocalFactory.get(SupportDirectoryFinderFactory.get().find(), "Profiles").getAbsolute();
            Directory.CreateDirectory(folder);
            watcher = new FileSystemWatcher(folder);
            watcher.Created += OnChanged;
            watcher.Changed += OnChanged;
            watcher.Deleted += OnChanged;
            watcher.Renamed += OnChanged;
            watcher.EnableRaisingEvents = true;
        }

        public event EventHandler ProfilesChanged;

        public void RaiseProfilesChanged() => ProfilesChanged?.Invoke(this, EventArgs.Empty);

        private void OnChanged(object sender, FileSystemEventArgs e) => ProfilesChanged?.Invoke(this, EventArgs.Empty);
    }
}
