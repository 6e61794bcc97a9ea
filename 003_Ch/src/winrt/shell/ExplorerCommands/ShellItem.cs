// Stand-in for the Explorer command host: a selected item, by its path in Explorer and its remote path on the filesystem mounted there.
using ch.cyberduck.core;

namespace winrt.shell.ExplorerCommands
{
    public sealed class ShellItem
    {
        public ShellItem(string fullPath, Local local, Path path)
        {
            FullPath = fullPath;
            Local = local;
            Path = path;
        }

        public string FullPath { get; }

        public Local Local { get; }

        public Path Path { get; }
    }
}
