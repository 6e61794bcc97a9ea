// Stand-in for the Explorer command host: a selected item with the mounted filesystem that holds it.
using ch.renrinix.mountainduck.fs;

namespace winrt.shell.ExplorerCommands
{
    public readonly record struct CachedFilesystemItem(Filesystem Filesystem, ShellItem Item);
}
