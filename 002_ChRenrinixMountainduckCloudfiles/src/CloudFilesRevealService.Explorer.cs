using System.Diagnostics;
using ch.cyberduck.core;

namespace Ch.Renrinix.Mountainduck.Cloudfiles
{
    public partial class CloudFilesRevealService
    {
        /// <summary>
        /// Opens Explorer on the file (selected in its folder when asked). With grouped sync roots
        /// Explorer shows the root under the group folder, so the same path applies.
        /// </summary>
        private static bool RevealInExplorer(Host bookmark, Local file, bool select, bool groupedSyncRoots)
        {
            if (!file.exists())
            {
                return false;
            }
            using var process = new LocalDisposable<Process>();
            var arguments = select ? $"/select,\"{file.getAbsolute()}\"" : $"\"{file.getAbsolute()}\"";
            process.Assign(Process.Start(new ProcessStartInfo("explorer.exe", arguments) { UseShellExecute = false }));
            return true;
        }
    }
}
