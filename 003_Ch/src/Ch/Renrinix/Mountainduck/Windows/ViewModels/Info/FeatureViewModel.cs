/*
 * Provides the base for info-panel view models that read and change one feature of the selected
 * path. Path, container and session all come from the InfoController. The generic subclass looks
 * up its feature in the session pool once, and UpdateFiles leads to UpdateFeature only while that
 * feature exists. Subclasses use the worker lock to serialise their background reads.
 * RunWorkerAsync runs a worker on the thread pool with a session borrowed just for that run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using ch.cyberduck.core;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.windows.Controller;
using org.apache.logging.log4j;
using Splat;

namespace ch.renrinix.mountainduck.windows.ViewModels.Info
{
    public abstract class FeatureViewModel : NotifyBase
    {
        /// <summary>
        /// A single permit, so at most one holder at a time.
        /// </summary>
        private readonly SemaphoreSlim workerLock = new SemaphoreSlim(1, 1);

        protected FeatureViewModel(InfoController controller)
        {
            Controller = controller;
        }

        public InfoController Controller { get; }

        public Path Path => Controller.Path;

        /// <summary>
        /// Null when no path is selected; otherwise the container that the controller's service
        /// reports for the path.
        /// </summary>
        public Path Container => Path == null ? null : Controller.ContainerService.getContainer(Path);

        protected Filesystem Session => Controller.Filesystem;

        public virtual bool Enabled => true;

        public void UpdateFiles() => OnUpdateFiles();

        protected virtual void OnUpdateFiles()
        {
        }

        /// <summary>
        /// Blocks the calling thread until the permit is free, so call it from a background task.
        /// Disposing the result releases the permit.
        /// </summary>
        protected IDisposable AcquireWorkerLock()
        {
            workerLock.Wait();
            return System.Reactive.Disposables.Disposable.Create(() => workerLock.Release());
        }

        /// <summary>
        /// If the worker throws, the session is still returned to the pool, cleanup is skipped and
        /// the task faults. Cleanup runs on the pool thread, not the UI thread.
        /// </summary>
        protected Task RunWorkerAsync<T>(Worker<T> worker, Action<T> cleanup) => Task.Run(() =>
        {
            var session = Session.getPool().borrow();
            T result;
            try
            {
                result = worker.execute(session);
            }
            finally
            {
                Session.getPool().release(session);
            }
            cleanup?.Invoke(result);
        });

        /// <summary>
        /// Works like the generic overload for workers that return nothing.
        /// </summary>
        protected Task RunWorkerAsync(Worker worker, Action cleanup) => Task.Run(() =>
        {
            var session = Session.getPool().borrow();
            try
            {
                worker.run(session);
            }
            finally
            {
                Session.getPool().release(session);
            }
            cleanup?.Invoke();
        });

        protected static class App
        {
            public static Logger Logger { get; } = LogManager.getLogger(typeof(FeatureViewModel).FullName);

            /// <summary>
            /// The current WPF application's dispatcher, for changing UI-bound state from
            /// background tasks.
            /// </summary>
            public static Dispatcher Dispatcher => System.Windows.Application.Current.Dispatcher;

            public static T GetInstance<T>() => Locator.Current.GetService<T>();
        }
    }

    public abstract class FeatureViewModel<TFeature> : FeatureViewModel
    {
        protected FeatureViewModel(InfoController controller) : base(controller)
        {
            // Looked up once here. A null result leaves Enabled false, so OnUpdateFiles never
            // calls UpdateFeature.
            Feature = Session.getPool().Feature<TFeature>();
        }

        public TFeature Feature { get; }

        public override bool Enabled => Feature != null;

        protected override void OnUpdateFiles()
        {
            if (Enabled) UpdateFeature();
        }

        protected virtual void UpdateFeature()
        {
        }
    }
}
