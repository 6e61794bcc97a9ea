// Stand-in for the Explorer command host: how Explorer draws a command.
namespace winrt.shell.ExplorerCommands
{
    [System.Flags]
    public enum Flags
    {
        None = 0,
    }
}
