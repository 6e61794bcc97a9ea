// File names matched by the regular expressions of a preference (one per line or space).
using System.Text.RegularExpressions;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.fs
{
    public class FilesystemFilenameBlacklist
    {
        public static readonly FilesystemFilenameBlacklist nocache = new FilesystemFilenameBlacklist("fs.filenames.nocache.regexp");
        public static readonly FilesystemFilenameBlacklist blacklist = new FilesystemFilenameBlacklist("fs.filenames.blacklist.regexp");
        public static readonly FilesystemFilenameBlacklist lockowner = new FilesystemFilenameBlacklist("fs.filenames.lockowner.regexp");

        private readonly string property;

        private FilesystemFilenameBlacklist(string property)
        {
            this.property = property;
        }

        public bool contains(Path file) => contains(file.getName());

        public bool contains(string filename)
        {
            foreach (string expression in PreferencesFactory.get().getList(property))
            {
                if (Regex.IsMatch(filename, expression))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
