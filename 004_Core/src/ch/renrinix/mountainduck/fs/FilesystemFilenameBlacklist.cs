// File names matched by the regular expressions of a preference (one per line or space).
using System.Text.RegularExpressions;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.fs
{
    public class FilesystemFilenameBlacklist
    {
        /// <summary>
        /// Each list names a preference whose patterns are read again on every contains call, so
        /// edited preferences apply without rebuilding these instances.
        /// </summary>
        public static readonly FilesystemFilenameBlacklist nocache = new FilesystemFilenameBlacklist("fs.filenames.nocache.regexp");
        public static readonly FilesystemFilenameBlacklist blacklist = new FilesystemFilenameBlacklist("fs.filenames.blacklist.regexp");
        public static readonly FilesystemFilenameBlacklist lockowner = new FilesystemFilenameBlacklist("fs.filenames.lockowner.regexp");

        public static readonly FilesystemFilenameBlacklist temporary = new FilesystemFilenameBlacklist("fs.filenames.temporary.regexp");
        public static readonly FilesystemFilenameBlacklist lockinitiators = new FilesystemFilenameBlacklist("fs.filenames.lockinitiators.regexp");
        /// <summary>
        /// A null preference name makes contains always false; the chain subclass passes null too
        /// and overrides contains.
        /// </summary>
        public static readonly FilesystemFilenameBlacklist disabled = new FilesystemFilenameBlacklist(null);

        private readonly string property;

        protected FilesystemFilenameBlacklist(string property)
        {
            this.property = property;
        }

        /// <summary>
        /// Only the last path segment is matched, not the folders above it.
        /// </summary>
        public bool contains(Path file) => contains(file.getName());

        public virtual bool contains(string filename)
        {
            if (property == null)
            {
                return false;
            }
            foreach (string expression in PreferencesFactory.get().getList(property))
            {
                // IsMatch finds a match anywhere in the name unless the pattern is anchored, so
                // \.tmp matches both a.tmp and a.tmp.bak; the first matching pattern ends the
                // search.
                if (Regex.IsMatch(filename, expression))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
