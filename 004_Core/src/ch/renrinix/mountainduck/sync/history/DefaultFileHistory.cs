// The newest transfers first, at most the number the preference allows, one line each in a file:
// "path<TAB>local<TAB>time<TAB>operation<TAB>origin<TAB>application<TAB>application name<TAB>failure<TAB>directory".
using System.Collections.Generic;
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.sync.queue;

namespace ch.renrinix.mountainduck.sync.history
{
    /// <summary>
    /// Holds the history as an in-memory list with the newest entry first. open loads it from the
    /// file, close writes it back, and all access locks on entries. add keeps one entry per remote
    /// path and trims the list to the size preference.
    /// </summary>
    public class DefaultFileHistory : FileHistory
    {
        /// <summary>
        /// These are the only operation names recognised when reading. Any other name loads as
        /// read.
        /// </summary>
        private static readonly Operation[] operations = { Operation.read, Operation.write, Operation.mkdir, Operation.delete, Operation.rename };

        private readonly Local file;
        /// <summary>
        /// The head of the list is the newest entry, and close writes entries in this order.
        /// </summary>
        private readonly LinkedList<FileHistory.Item> entries = new LinkedList<FileHistory.Item>();

        public DefaultFileHistory(Local file)
        {
            this.file = file;
        }

        public void open()
        {
            lock (entries)
            {
                // Whatever is in memory is discarded, even if it was never written.
                entries.Clear();
                // If the file is missing, the history simply stays empty.
                if (!File.Exists(file.getAbsolute())) return;
                foreach (var line in File.ReadAllLines(file.getAbsolute()))
                {
                    var parts = line.Split('\t');
                    // Lines with fewer than the path and local columns are skipped.
                    if (parts.Length < 2) continue;
                    // Missing columns and empty columns both read back as null.
                    string Part(int i) => parts.Length > i && parts[i].Length > 0 ? parts[i] : null;
                    // Only the exact text "directory" gives a directory. A missing column or any
                    // other text gives a file.
                    var type = Part(8) == "directory" ? AbstractPath.Type.directory : AbstractPath.Type.file;
                    // Example: a line "/a.txt", "/l/a.txt", "", "write", "local" gives time 0,
                    // write, local origin, Application.notfound and no failure. A stored failure
                    // comes back as a BackgroundException that carries only its message.
                    entries.AddLast(new FileHistory.Item(new ch.cyberduck.core.Path(parts[0], java.util.EnumSet.of(type)), LocalFactory.get(parts[1]),
                        long.TryParse(Part(2), out var time) ? time : 0,
                        global::System.Array.Find(operations, o => o.name() == Part(3)) ?? Operation.read,
                        Part(4) == "local" ? FileHistory.Item.Origin.local : FileHistory.Item.Origin.remote,
                        Part(5) == null ? ch.cyberduck.core.local.Application.notfound : new ch.cyberduck.core.local.Application(Part(5), Part(6)),
                        Part(7) == null ? null : new BackgroundException(Part(7))));
                }
            }
        }

        public void close()
        {
            lock (entries)
            {
                // Creates the parent folder first, so that the write below can succeed.
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file.getAbsolute())!);
                var lines = new List<string>();
                foreach (var e in entries)
                {
                    // Line breaks and tabs in a failure message become spaces, so each entry stays
                    // on one line with aligned columns. A null failure writes an empty column,
                    // which open reads back as null.
                    lines.Add(string.Join("\t", e.remote.getAbsolute(), e.local.getAbsolute(), e.timestamp.longValue(), e.operation.name(), e.origin.name(),
                        e.application.getIdentifier(), e.application.getName(), e.failure?.Message?.ReplaceLineEndings(" ").Replace('\t', ' '),
                        e.remote.isDirectory() ? "directory" : "file"));
                }
                // Rewrites the whole file from memory each time.
                File.WriteAllLines(file.getAbsolute(), lines);
            }
        }

        public void clear()
        {
            // Only memory is cleared. The file keeps its entries until the next close.
            lock (entries) entries.Clear();
        }

        /// <summary>
        /// Records a remote read at the current time, with Application.notfound and no failure.
        /// </summary>
        public void add(ch.cyberduck.core.Path remote, Local local) => add(new FileHistory.Item(remote, local, java.lang.System.currentTimeMillis(),
            Operation.read, FileHistory.Item.Origin.remote, ch.cyberduck.core.local.Application.notfound, null));

        public void add(FileHistory.Item item)
        {
            lock (entries)
            {
                // Removes every older entry for the same remote absolute path. next is saved first
                // because removing a node unlinks it.
                var node = entries.First;
                while (node != null)
                {
                    var next = node.Next;
                    if (node.Value.remote.getAbsolute() == item.remote.getAbsolute()) entries.Remove(node);
                    node = next;
                }
                // The new entry becomes the newest.
                entries.AddFirst(item);
                // A limit of zero or less means no cap. Example: with a limit of 3 and four
                // entries, the oldest one is dropped.
                var limit = PreferencesFactory.get().getInteger("fs.sync.history.size");
                while (limit > 0 && entries.Count > limit) entries.RemoveLast();
            }
        }

        public java.util.List list()
        {
            // Copies the entries under the lock, so callers can iterate without holding it.
            var result = new java.util.ArrayList();
            lock (entries)
            {
                foreach (var e in entries) result.add(e);
            }
            return result;
        }
    }
}
