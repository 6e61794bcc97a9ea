// Stand-in for the Explorer command host: a command as Explorer sees it.
using System.Collections.Generic;

namespace winrt.shell.ExplorerCommands
{
    public interface IExplorerCommand
    {
        string Title { get; }

        string Icon { get; }

        string Tooltip { get; }

        Flags Flags { get; }

        State State { get; }

        void Invoke();

        IEnumerable<IExplorerCommand> SubCommands();
    }
}
