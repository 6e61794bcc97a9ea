// Stand-in for the ch.cyberduck core library: a worker that applies a feature of the session to each selected file.
using System;

namespace ch.cyberduck.core.worker
{
    public abstract class FeatureWorker<TFeature, T> : Worker<T> where TFeature : class
    {
        protected readonly java.util.List files;

        protected FeatureWorker(java.util.List files)
        {
            this.files = files;
        }

        protected static TFeature Feature(Session session) =>
            (TFeature)session.getFeature(typeof(TFeature)) ?? throw new exception.UnsupportedException(typeof(TFeature).Name);

        protected void Each(Action<Path> action) => Each(files, action);

        protected static void Each(java.util.List list, Action<Path> action)
        {
            for (var i = list.iterator(); i.hasNext();)
            {
                action((Path)i.next());
            }
        }

        protected static void Recurse(Session session, Path file, RecursiveCallback callback, object value, Action<Path> action)
        {
            action(file);
            if (file.isDirectory() && callback != null && callback.recurse(file, value) && session.getFeature(typeof(ListService)) is ListService list)
            {
                Each(list.list(file), child => Recurse(session, child, callback, value, action));
            }
        }
    }
}
