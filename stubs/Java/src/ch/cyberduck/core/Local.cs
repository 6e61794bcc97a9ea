// Stand-in for the ch.cyberduck core library (Local: a file or folder on this machine, by its real path).
using System.IO;

namespace ch.cyberduck.core
{
    public class Local
    {
        private readonly string path;
        private string bookmark;

        public Local(string path)
        {
            this.path = path;
        }

        public Local(string parent, string name) : this(System.IO.Path.Combine(parent, name))
        {
        }

        public Local(Local parent, string name) : this(parent.getAbsolute(), name)
        {
        }

        public string getAbsolute() => path;

        public string getName() => System.IO.Path.GetFileName(path.TrimEnd('\\', '/')) is { Length: > 0 } n ? n : path;

        public string getDisplayName() => getName();

        public Local getParent()
        {
            var parent = System.IO.Path.GetDirectoryName(path.TrimEnd('\\', '/'));
            return parent == null ? this : new Local(parent);
        }

        public bool exists() => File.Exists(path) || Directory.Exists(path);

        public bool isDirectory() => Directory.Exists(path);

        public bool isFile() => File.Exists(path);

        public LocalAttributes attributes() => new LocalAttributes(path);

        public void mkdir()
        {
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (IOException e)
            {
                throw new exception.LocalAccessDeniedException(e.Message, e);
            }
        }

        public void delete()
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (IOException e)
            {
                throw new exception.LocalAccessDeniedException(e.Message, e);
            }
        }

        public void rename(Local renamed)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Move(path, renamed.getAbsolute());
                }
                else
                {
                    File.Move(path, renamed.getAbsolute(), true);
                }
            }
            catch (IOException e)
            {
                throw new exception.LocalAccessDeniedException(e.Message, e);
            }
        }

        public void copy(Local copy)
        {
            try
            {
                File.Copy(path, copy.getAbsolute(), true);
            }
            catch (IOException e)
            {
                throw new exception.LocalAccessDeniedException(e.Message, e);
            }
        }

        public java.util.List list() => list(null);

        public java.util.List list(Filter filter)
        {
            if (!Directory.Exists(path))
            {
                throw new exception.NotfoundException(path);
            }
            var children = new java.util.ArrayList();
            foreach (var child in Directory.EnumerateFileSystemEntries(path))
            {
                if (filter == null || filter.accept(System.IO.Path.GetFileName(child)))
                {
                    children.add(new Local(child));
                }
            }
            return children;
        }

        public string getBookmark() => bookmark;

        public Local setBookmark(string bookmark)
        {
            this.bookmark = bookmark;
            return this;
        }

        public bool equals(Local other) => Equals(other);

        public override bool Equals(object obj) => obj is Local l && string.Equals(
            System.IO.Path.GetFullPath(l.path).TrimEnd('\\', '/'), System.IO.Path.GetFullPath(path).TrimEnd('\\', '/'),
            System.StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode() => System.StringComparer.OrdinalIgnoreCase.GetHashCode(System.IO.Path.GetFullPath(path).TrimEnd('\\', '/'));

        public override string ToString() => path;
    }
}
