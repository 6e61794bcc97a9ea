// Stand-in for the core library's Windows local services: the kind of a file as the registered file type names it.
using ch.cyberduck.core;
using Microsoft.Win32;

namespace Ch.Cyberduck.Core.Local
{
    public class Win32FileDescriptor : FileDescriptor
    {
        public string getKind(Path file)
        {
            if (file.isDirectory()) {
                return "File folder";
            }
            var extension = file.getExtension();
            if (string.IsNullOrEmpty(extension)) {
                return "File";
            }
            using (var key = Registry.ClassesRoot.OpenSubKey("." + extension)) {
                var progId = key?.GetValue(string.Empty) as string;
                using (var type = progId == null ? null : Registry.ClassesRoot.OpenSubKey(progId)) {
                    return type?.GetValue(string.Empty) as string ?? $"{extension.ToUpperInvariant()} File";
                }
            }
        }
    }
}
