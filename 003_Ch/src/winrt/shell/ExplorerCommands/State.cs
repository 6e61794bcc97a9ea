// Stand-in for the Explorer command host: the state Explorer shows a command in.
namespace winrt.shell.ExplorerCommands
{
    public enum State
    {
        Enabled = 0,
        Disabled = 1,
        Hidden = 2,
    }
}
