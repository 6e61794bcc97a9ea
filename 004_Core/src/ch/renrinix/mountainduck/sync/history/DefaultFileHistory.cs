// The newest transfers first, at most the number the preference allows, one "path<TAB>local<TAB>time" line each in a file.
using System.Collections.Generic;
using System.IO;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.sync.history
{
    public class DefaultFileHistory : FileHistory
    {
        private readonly Local file;
        private readonly LinkedList<(string Path, string Local, long Time)> entries = new LinkedList<(string, string, long)>();

        public DefaultFileHistory(Local file)
        {
            this.file = file;
        }

        public void open()
        {
            lock (entries)
            {
                entries.Clear();
                if (!File.Exists(file.getAbsolute())) return;
                foreach (var line in File.ReadAllLines(file.getAbsolute()))
                {
                    var parts = line.Split('\t');
                    if (parts.Length >= 2) entries.AddLast((parts[0], parts[1], parts.Length > 2 && long.TryParse(parts[2], out var time) ? time : 0));
                }
            }
        }

        public void close()
        {
            lock (entries)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file.getAbsolute())!);
                var lines = new List<string>();
                foreach (var e in entries) lines.Add(e.Path + "\t" + e.Local + "\t" + e.Time);
                File.WriteAllLines(file.getAbsolute(), lines);
            }
        }

        public void clear()
        {
            lock (entries) entries.Clear();
        }

        public void add(ch.cyberduck.core.Path remote, Local local)
        {
            lock (entries)
            {
                var node = entries.First;
                while (node != null)
                {
                    var next = node.Next;
                    if (node.Value.Path == remote.getAbsolute()) entries.Remove(node);
                    node = next;
                }
                entries.AddFirst((remote.getAbsolute(), local.getAbsolute(), java.lang.System.currentTimeMillis()));
                var limit = PreferencesFactory.get().getInteger("fs.sync.history.size");
                while (limit > 0 && entries.Count > limit) entries.RemoveLast();
            }
        }

        public java.util.List list()
        {
            var result = new java.util.ArrayList();
            lock (entries)
            {
                foreach (var e in entries) result.add(new FileHistory.Item(new ch.cyberduck.core.Path(e.Path, java.util.EnumSet.of(AbstractPath.Type.file)), LocalFactory.get(e.Local), e.Time,
                    ch.renrinix.mountainduck.sync.queue.Operation.read, FileHistory.Item.Origin.remote, ch.cyberduck.core.local.Application.notfound, null));
            }
            return result;
        }
    }
}
