// Stand-in for the ch.cyberduck .NET core library (ExplorerRevealService: shows a file in Explorer).
using System.Diagnostics;

namespace Ch.Cyberduck.Core.Local
{
    public class ExplorerRevealService : ch.cyberduck.core.local.RevealService
    {
        public bool reveal(ch.cyberduck.core.Local file) => reveal(file, true);

        public bool reveal(ch.cyberduck.core.Local file, bool select)
        {
            if (!file.exists())
            {
                return false;
            }
            var arguments = select ? $"/select,\"{file.getAbsolute()}\"" : $"\"{file.getAbsolute()}\"";
            using var process = Process.Start(new ProcessStartInfo("explorer.exe", arguments) { UseShellExecute = true });
            return process != null;
        }
    }
}
