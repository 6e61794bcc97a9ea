// File ids as numbers counted up from 1, kept in memory for the life of a mount.
using System.Collections.Generic;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;

namespace ch.renrinix.mountainduck.fs
{
    public class LongFileidMapper : FileidMapper
    {
        /// <summary>
        /// Two maps kept in step under the lock on ids: absolute path to id, and id to the Path
        /// last stored for it.
        /// </summary>
        private readonly Dictionary<string, long> ids = new Dictionary<string, long>();
        private readonly Dictionary<long, Path> files = new Dictionary<long, Path>();
        /// <summary>
        /// Last id issued; pre-increment makes the first id 1, and removed ids are not handed out
        /// again.
        /// </summary>
        private long next;

        public object getOrCreate(Path file)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(file.getAbsolute(), out var id))
                {
                    // Example: /a gets 1, then /b gets 2, and asking for /a again returns 1.
                    ids[file.getAbsolute()] = id = ++next;
                    files[id] = file;
                }
                return java.lang.Long.valueOf(id);
            }
        }

        public object updateOrCreate(Path file)
        {
            lock (ids)
            {
                // C# locks are reentrant, so getOrCreate locks ids again without blocking.
                var id = (java.lang.Long)getOrCreate(file);
                // Keeps the id but replaces the stored Path with the argument.
                files[id.longValue()] = file;
                return id;
            }
        }

        public Path reverse(object id)
        {
            // Accepts a Java Number or anything Convert.ToInt64 takes, such as the string from
            // generateIdentifier; an unknown id throws NotfoundException.
            var key = id is java.lang.Number n ? n.longValue() : System.Convert.ToInt64(id);
            lock (ids)
            {
                if (!files.TryGetValue(key, out var file))
                {
                    throw new NotfoundException("No file for id " + key);
                }
                return file;
            }
        }

        public object get(Path file)
        {
            lock (ids)
            {
                return ids.TryGetValue(file.getAbsolute(), out var id) ? java.lang.Long.valueOf(id) : throw new NotfoundException(file.getAbsolute());
            }
        }

        public void remove(Path file)
        {
            lock (ids)
            {
                if (ids.Remove(file.getAbsolute(), out var id)) files.Remove(id);
            }
        }

        public object swap(Path file, Path target)
        {
            lock (ids)
            {
                var id = (java.lang.Long)getOrCreate(file);
                ids.Remove(file.getAbsolute());
                // Example: /a is 1 and /b is 2; swap(/a, /b) maps /b to 1 and drops id 2. A source
                // with no id gets a new one first.
                if (ids.Remove(target.getAbsolute(), out var previous)) files.Remove(previous);
                ids[target.getAbsolute()] = id.longValue();
                files[id.longValue()] = target;
                return id;
            }
        }

        public string generateIdentifier(Path file) => getOrCreate(file).ToString();
    }
}
