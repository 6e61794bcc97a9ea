// Stand-in for the ch.cyberduck core library (Path: a remote file or folder by absolute name).
using java.util;

namespace ch.cyberduck.core
{
    public class Path : AbstractPath
    {
        public const char DELIMITER = '/';

        private readonly Path parent;
        private readonly string name;
        private EnumSet type;
        private PathAttributes attr = new PathAttributes();
        private string alias;

        public Path(Path parent, string name, EnumSet type)
        {
            this.parent = parent;
            this.name = name;
            this.type = type;
        }

        public Path(string absolute, EnumSet type)
        {
            var normalized = "/" + absolute.Trim('/');
            int i = normalized.LastIndexOf(DELIMITER);
            if (normalized != "/")
            {
                parent = new Path(i == 0 ? "/" : normalized.Substring(0, i), EnumSet.of(Type.directory));
                name = normalized.Substring(i + 1);
            }
            this.type = type;
        }

        public string getAbsolute()
        {
            if (parent == null)
            {
                return "/";
            }
            var p = parent.getAbsolute();
            return p == "/" ? "/" + name : p + DELIMITER + name;
        }

        public string getName() => parent == null ? "/" : name;

        /// <summary>
        /// Gives null for a name with no dot or whose only dot comes first; the library's Path
        /// gives an empty string when there is no extension.
        /// </summary>
        public string getExtension()
        {
            var n = getName();
            int i = n.LastIndexOf('.');
            return i > 0 ? n.Substring(i + 1) : null;
        }

        public Path getParent() => parent ?? this;

        public bool isRoot() => parent == null;

        public bool isChild(Path directory)
        {
            for (var p = parent; p != null; p = p.parent)
            {
                if (p.Equals(directory))
                {
                    return true;
                }
            }
            return false;
        }

        public EnumSet getType() => type;

        public Path withType(EnumSet type)
        {
            this.type = type;
            return this;
        }

        public bool isDirectory() => parent == null || type.contains(Type.directory);

        public bool isFile() => type.contains(Type.file);

        public bool isSymbolicLink() => type.contains(Type.symboliclink);

        public PathAttributes attributes() => attr;

        public Path withAttributes(PathAttributes attributes)
        {
            attr = attributes;
            return this;
        }

        public string getAlias() => alias;

        public Path setAlias(string alias)
        {
            this.alias = alias;
            return this;
        }

        public override bool Equals(object obj) => obj is Path p && p.getAbsolute() == getAbsolute() && p.isDirectory() == isDirectory();

        public override int GetHashCode() => getAbsolute().GetHashCode();

        public override string ToString() => getAbsolute();
    }
}
