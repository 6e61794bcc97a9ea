/*
 * Watches open Explorer windows from a dedicated STA thread and keeps a folder monitor running on
 * the mounted filesystem for each folder they show. Window-registration events from ShellWindows
 * trigger Sync, which attaches a ShellHandler to each Explorer browser's navigation events and
 * drops handlers for windows that are gone. Handlers turn navigations into reference-counted
 * RefCountMonitor lookups keyed by filesystem and local path, and a refresh of the same folder
 * into a reload. COM calls and dictionary updates run on the shell thread's dispatcher, and
 * unmounting cancels the filesystem's session token, which disposes its monitors.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using java.util;
using org.apache.logging.log4j;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Windows.Win32;
using Windows.Win32.System.Com;
using Windows.Win32.UI.Shell;
using static Windows.Win32.PInvoke;
using Object = System.Object;

namespace ch.renrinix.mountainduck.windows.Services {
    public class ExplorerNavigateHandler : IDisposable, DShellWindowsEvents, Windows.Win32.UI.Shell.DShellWindowsEvents, FilesystemMountRegistry.Listener {
        private static Logger Log = LogManager.getLogger(typeof(ExplorerNavigateHandler));

        private readonly IMountService mounts;
        private readonly FilesystemMountRegistry registry;

        /// <summary>
        /// Cancelled in Dispose; every ShellHandler registers its own Dispose on this token.
        /// </summary>
        private readonly CancellationTokenSource cancelToken = new CancellationTokenSource();
        private readonly System.Reactive.Concurrency.DispatcherScheduler scheduler;
        /// <summary>
        /// Completed by the shell thread with its own dispatcher; the constructor blocks on it.
        /// </summary>
        private readonly TaskCompletionSource<Dispatcher> dispatcherSource = new TaskCompletionSource<Dispatcher>();
        private readonly Dispatcher shellDispatcher;
        private readonly SynchronizationContext shellSync;
        private readonly Thread shellThread;
        /// <summary>
        /// Setup attempts left, decremented before each try: five attempts run, and the sixth call
        /// gives up.
        /// </summary>
        private volatile int setupTries = 5;

        private readonly Dictionary<Object, ShellHandler> handlers = new Dictionary<object, ShellHandler>();
        /// <summary>
        /// Monitor lookup by filesystem and local path; revMonitors is the inverse map so a
        /// released monitor can find its key, and both always change together.
        /// </summary>
        private readonly Dictionary<(Filesystem, string), RefCountMonitor> monitors = new Dictionary<(Filesystem, string), RefCountMonitor>();
        private readonly Dictionary<RefCountMonitor, (Filesystem, string)> revMonitors = new Dictionary<RefCountMonitor, (Filesystem, string)>();
        /// <summary>
        /// One token source per filesystem, shared by all its monitors; cancelling it on unmount
        /// disposes them.
        /// </summary>
        private readonly Dictionary<Filesystem, CancellationTokenSource> sessionCache = new Dictionary<Filesystem, CancellationTokenSource>();

        private uint advisor;
        private Windows.Win32.System.Com.IConnectionPoint connection;
        private bool disposedValue;
        private Windows.Win32.UI.Shell.IShellWindows shell;
        private readonly ReaderWriterLockSlim shutdownSync = new ReaderWriterLockSlim();

        public ExplorerNavigateHandler(IMountService mounts) {
            this.mounts = mounts;

            registry = FilesystemMountRegistry.get();
            registry.addListener(this);
            shellThread = new Thread(ThreadRun) {
                Name = "Shell COM Hook",
                IsBackground = true,
                Priority = ThreadPriority.Lowest
            };
            shellThread.SetApartmentState(ApartmentState.STA);
            shellThread.Start();

            // Task.Result blocks until ThreadRun has published the shell thread's dispatcher,
            // which the sync context, scheduler and Setup below need.
            shellDispatcher = this.dispatcherSource.Task.Result;
            shellSync = new DispatcherSynchronizationContext(shellDispatcher);
            scheduler = new System.Reactive.Concurrency.DispatcherScheduler(shellDispatcher);

            // Invoke runs Setup on the shell thread and waits, so the first hook attempt completes
            // before the constructor returns.
            shellDispatcher.Invoke(Setup);
        }

        ~ExplorerNavigateHandler() {
            Dispose();
        }

        /// <summary>
        /// Shutdown order: stop listening for mounts, unadvise window events on the shell thread,
        /// cancel the token so handlers dispose themselves, clean up under the write lock, then
        /// stop the dispatcher and wait for the thread before releasing the lock and token.
        /// </summary>
        public void Dispose() {
            if (!disposedValue) {
                disposedValue = true;
                registry.removeListener(this);
                shellSync.Send(Unadvise, null);
                cancelToken.Cancel();

                // prevent race-condition where Sync is clearing the handlers dictionary.
                shutdownSync.EnterWriteLock();
                shellSync.Send(Cleanup, null);
                shutdownSync.ExitWriteLock();

                shellDispatcher.InvokeShutdown();
                shellThread.Join();

                shutdownSync.Dispose();

                cancelToken.Dispose();
                monitors.Clear();
                revMonitors.Clear();
            }
        }

        void IDisposable.Dispose() {
            GC.SuppressFinalize(this);
            Dispose();
        }

        void FilesystemMountRegistry.Listener.mounted(Filesystem f) {
        }

        /// <summary>
        /// Cancels and forgets the filesystem's session, which disposes every monitor created with
        /// its token; a filesystem that never had a monitor has no entry.
        /// </summary>
        void FilesystemMountRegistry.Listener.unmounted(Filesystem f) {
            if (!sessionCache.TryGetValue(f, out CancellationTokenSource session)) {
                return;
            }

            sessionCache.Remove(f);
            using (session) {
                session.Cancel();
            }
        }

        /// <summary>
        /// Any registration or revocation triggers a full Sync, posted to the shell thread without
        /// waiting; the cookie is not used.
        /// </summary>
        void DShellWindowsEvents.WindowRegistered(int cookie) {
            shellSync.Post(Sync, null);
        }

        void DShellWindowsEvents.WindowRevoked(int cookie) {
            shellSync.Post(Sync, null);
        }

        private void AssignDispatcher() {
            dispatcherSource.SetResult(Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// Runs on the shell thread during Dispose: each handler unadvises and returns its monitor,
        /// then all sessions are cancelled so remaining monitors dispose.
        /// </summary>
        private void Cleanup(object _) {
            foreach (ShellHandler handler in handlers.Values) {
                handler.Dispose();
            }
            handlers.Clear();

            foreach (CancellationTokenSource session in sessionCache.Values) {
                session.Cancel();
            }
            sessionCache.Clear();
        }

        /// <summary>
        /// Returns the monitor for a navigated URL with one more reference, or null when the URL
        /// isn't an absolute local file URL without a host or no mounted filesystem contains the
        /// path. A new monitor maps the local folder to its remote path below the filesystem's
        /// working directory and joins that filesystem's session.
        /// </summary>
        private RefCountMonitor Monitor(string path) {
            if (!Uri.TryCreate(path, UriKind.Absolute, out Uri uri)) {
                return null;
            }

            if (uri.Scheme != "file") {
                return null;
            }

            if (!string.IsNullOrWhiteSpace(uri.Authority)) {
                return null;
            }

            String local = uri.LocalPath;

            Filesystem f = registry.lookup(local);
            if (f == null) {
                return null;
            }

            if (!monitors.TryGetValue((f, local), out RefCountMonitor monitor)) {
                // Both end in a separator, as a drive's "E:\" does and a sync root does not, so the
                // relative path starts below the mount point.
                static Uri Folder(String p) => new Uri(System.IO.Path.EndsInDirectorySeparator(p) ? p : p + System.IO.Path.DirectorySeparatorChar, UriKind.Absolute);
                Uri mount = Folder(f.getMountpoint().getAbsolute());
                String relative = HttpUtility.UrlDecode(mount.MakeRelativeUri(Folder(local)).OriginalString);
                Path remote = f.getComposer().compose(f.getOperations().getWorkdir(), relative, EnumSet.of(AbstractPath.Type.directory));
                (Filesystem, string) key = (f, local);

                if (!sessionCache.TryGetValue(f, out CancellationTokenSource session)) {
                    sessionCache[f] = session = new CancellationTokenSource();
                }

                monitors[key] = monitor = new RefCountMonitor(f, remote, LocalFactory.get(local), session.Token);
                revMonitors[monitor] = key;
            }

            // Each call adds a reference, whether the monitor is new or shared; the first
            // reference starts watching.
            monitor.AddRef();

            return monitor;
        }

        /// <summary>
        /// Releases the one reference a handler holds through its weak reference and clears the
        /// target, so a second return releases nothing. At zero references the monitor leaves both
        /// maps, and the next navigation to that folder builds a new one.
        /// </summary>
        private void ReturnMonitor(WeakReference<RefCountMonitor> monitor) {
            if (!monitor.TryGetTarget(out RefCountMonitor val)) {
                return;
            }

            if (val == null) {
                return;
            }

            if (val.Release() == 0) {
                (Filesystem, string) key = revMonitors[val];
                revMonitors.Remove(val);
                monitors.Remove(key);
            }

            monitor.SetTarget(null);
        }

        /// <summary>
        /// Runs on the shell thread: creates ShellWindows, syncs the windows already open, then
        /// subscribes to its window events. A failure resets the fields and retries after five
        /// seconds through the dispatcher scheduler.
        /// </summary>
        private void Setup() {
            if (Interlocked.Decrement(ref setupTries) < 0) {
                Log.warn("Failed to setup ShellWindows/Explorer hook. Bailing out.");
                // Dispose joins the shell thread, so it runs on a pool thread rather than on the
                // shell thread itself.
                _ = Task.Run(Dispose);
                return;
            }

            try {
                shell = (IShellWindows)new ShellWindows();
                Sync(null);

                System_Com_IConnectionPointContainer_Extensions.FindConnectionPoint((IConnectionPointContainer)shell,
                  DIID_DShellWindowsEvents, out connection);
                System_Com_IConnectionPoint_Extensions.Advise(connection, this, out advisor);
            } catch (Exception e) {
                connection = null;
                shell = null;
                Log.warn(e);
                _ = scheduler.Schedule(TimeSpan.FromSeconds(5), Setup);
            }
        }

        /// <summary>
        /// The old monitor is released before the new one is taken, so when this window was the
        /// only user of the same folder, that monitor is dropped and a new one created.
        /// </summary>
        private void SwapMonitor(WeakReference<RefCountMonitor> monitor, string path) {
            ReturnMonitor(monitor);
            monitor.SetTarget(Monitor(path));
        }

        /// <summary>
        /// Reconciles handlers with the browsers ShellWindows lists. Example: handlers for A and B
        /// while the shell lists B and C keeps B's handler, adds one for C and disposes A's.
        /// </summary>
        private void Sync(object _) {
            void LockWrapped() {
                ArrayPool<Object> pool = ArrayPool<object>.Shared;

                Int32 count = shell.Count;

                Object[] browsers = pool.Rent(count);
                try {
                    // copy out
                    for (int i = count - 1; i >= 0; i--) {
                        browsers[i] = shell.Item(i);
                    }

                    // copy out those we currently have tabs for
                    var purge = new HashSet<Object>(handlers.Keys);

                    for (int i = count - 1; i >= 0; i--) {
                        try {
                            ref Object wd = ref browsers[i];
                            Guid browserId = typeof(IShellBrowser).GUID;
                            // Only windows that provide a top-level shell browser pass; others
                            // throw here and are skipped with an info log, and a known window that
                            // now fails stays in purge and loses its handler.
                            IUnknown_QueryService(wd, SID_STopLevelBrowser, browserId, out object service).ThrowOnFailure();
                            _ = (IShellBrowser)service;

                            System_Com_IConnectionPointContainer_Extensions.FindConnectionPoint((IConnectionPointContainer)wd,
                              DIID_DWebBrowserEvents2, out var cp);

                            // An existing handler is kept; the connection point just found is not
                            // used for it.
                            if (purge.Remove(browsers[i])) {
                                continue;
                            }

                            handlers[browsers[i]] = new ShellHandler(cp, this, cancelToken.Token);
                        } catch (Exception e) {
                            if (Log.isInfoEnabled()) {
                                Log.info("Failure syncing ShellBrowser: " + e.Message);
                            }
                        }
                    }

                    // Remove those stale browsers' events
                    foreach (var stale in purge) {
                        handlers[stale].Dispose();
                        handlers.Remove(stale);
                    }
                } finally {
                    // Release our copy back into the pool
                    pool.Return(browsers, true);
                }
            }

            // A zero timeout makes Sync skip rather than wait while Dispose holds the write lock.
            if (!shutdownSync.TryEnterReadLock(0)) {
                return;
            }

            try {
                LockWrapped();
            } catch (Exception e) {
                Log.error("Failure syncing.", e);
            } finally {
                shutdownSync.ExitReadLock();
            }
        }

        /// <summary>
        /// Logs unhandled dispatcher exceptions and marks them caught so the loop keeps running,
        /// publishes the dispatcher, then pumps messages until Dispose shuts it down.
        /// </summary>
        private void ThreadRun() {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            dispatcher.UnhandledExceptionFilter +=
              (s, e) => {
                  Log.error("Catched unhandled exception", e.Exception);
                  e.RequestCatch = true;
              };

            dispatcher.Invoke(AssignDispatcher);
            Dispatcher.Run();
        }

        /// <summary>
        /// A failed Unadvise is ignored, and the fields are cleared either way.
        /// </summary>
        private void Unadvise(object _) {
            try {
                connection.Unadvise(advisor);
            } catch {
                // ignore
            } finally {
                connection = null;
                shell = null;
            }
        }

        /// <summary>
        /// Keeps a remote folder watched while at least one window shows it and runs reloads for
        /// it. refCount is -1 once disposed, after which AddRef and Release return -1 and do
        /// nothing; the first reference turns watching on and the last turns it off.
        /// </summary>
        private class RefCountMonitor : IDisposable {
            private readonly CancellationTokenRegistration cancelRegistration;
            private readonly CancellationToken cancelToken;
            private readonly Filesystem fs;
            private readonly Local local;
            private readonly InvalidatingReloadService reload;

            private int refCount;
            private bool reloading;
            public Path Path { get; }

            private readonly object sync = new object();
            private CancellationTokenSource reloadCancelToken = new CancellationTokenSource();

            public RefCountMonitor(Filesystem fs, Path path, Local local, CancellationToken cancelToken) {
                this.fs = fs;
                reload = new InvalidatingReloadService(fs);
                Path = path;
                this.local = local;
                this.cancelToken = cancelToken;
                // With useSynchronizationContext set, Dispose runs through the synchronization
                // context current at registration when the session is cancelled.
                cancelRegistration = cancelToken.Register(Dispose, true);
            }

            ~RefCountMonitor() {
                Dispose();
            }

            public int AddRef() {
                if (refCount == -1) {
                    return -1;
                }

                int next = Interlocked.Increment(ref refCount);
                if (next == 1) {
                    fs.monitor(Path, true);
                }
                return next;
            }

            public void Dispose() {
                if (refCount == -1) {
                    return;
                }

                refCount = -1;
                reloadCancelToken.Cancel();
                cancelRegistration.Dispose();
            }

            public int Release() {
                if (refCount == -1) {
                    return -1;
                }

                int next = Interlocked.Decrement(ref refCount);
                if (next == 0) {
                    fs.monitor(Path, false);
                }
                return next;
            }

            /// <summary>
            /// At most one reload runs at a time: a call that finds the lock taken or a reload
            /// running returns without effect. The new token source is linked to the session, so
            /// unmount or Dispose cancels it, and it replaces and cancels the previous one.
            /// </summary>
            public void Reload() {
                // skip if already reloading - only catch the latest state
                if (!System.Threading.Monitor.TryEnter(sync)) {
                    return;
                }

                try {
                    if (reloading) {
                        return;
                    }
                    reloading = true;
                } finally {
                    System.Threading.Monitor.Exit(sync);
                }

                if (Log.isDebugEnabled()) {
                    Log.debug("Reload by Explorer Refresh for " + Path.getAbsolute());
                }

                CancellationTokenSource next = CancellationTokenSource.CreateLinkedTokenSource(cancelToken);
                Interlocked.Exchange(ref reloadCancelToken, next).Cancel();

                // The continuation runs whether the task completed, failed or was cancelled before
                // starting, so the reloading flag is cleared each time.
                _ = Task.Run(ReloadImpl, next.Token)
                  .ContinueWith(ReloadContinuation);
            }

            void IDisposable.Dispose() {
                GC.SuppressFinalize(this);
                Dispose();
            }

            private void ReloadContinuation(Task reloadTask) {
                lock (sync) {
                    reloading = false;
                }

                if (reloadTask.IsFaulted && !reloadTask.IsCanceled) {
                    Log.error("Failure reloading " + Path.getAbsolute(), reloadTask.Exception);
                }
            }

            private void ReloadImpl() {
                reload.reload(Path, local);
                // The folder is listed anew from the remote; a sync folder's watch lists it only when it starts.
                fs.monitor(Path, true);
            }
        }

        /// <summary>
        /// Subscribes to one Explorer browser's navigation events and points this window's monitor
        /// at the folder it shows. Dispose, also run when the owner's token is cancelled,
        /// unsubscribes and returns the monitor.
        /// </summary>
        private class ShellHandler : IDisposable, DWebBrowserEvents2, Windows.Win32.UI.Shell.DWebBrowserEvents2 {
            private readonly uint advisor;
            private readonly Windows.Win32.System.Com.IConnectionPoint cp;
            private readonly ExplorerNavigateHandler handler;

            private bool disposedValue;

            private readonly WeakReference<RefCountMonitor> monitor = new WeakReference<RefCountMonitor>(null);
            /// <summary>
            /// URL of the last navigation; a refresh reloads only when it reports the same URL.
            /// </summary>
            private String document;

            private readonly object sync = new object();
            /// <summary>
            /// False right after NavigateComplete2 and set again by each DocumentComplete; it tells
            /// a navigation from a refresh.
            /// </summary>
            private bool navigateTrap;

            public ShellHandler(IConnectionPoint cp, ExplorerNavigateHandler handler, CancellationToken cancelToken) {
                this.cp = cp;
                this.handler = handler;

                System_Com_IConnectionPoint_Extensions.Advise(cp, this, out advisor);
                cancelToken.Register(Dispose, true);
            }

            ~ShellHandler() {
                Dispose();
            }

            public void Dispose() {
                if (!disposedValue) {
                    disposedValue = true;
                    try {
                        cp.Unadvise(advisor);
                    } catch {
                        // ignore
                    }

                    handler.ReturnMonitor(monitor);
                }
            }

            void IDisposable.Dispose() {
                GC.SuppressFinalize(this);
                Dispose();
            }

            // Do notify for up-dirs, but ignore renames / same directory changing
            void DWebBrowserEvents2.DocumentComplete(object pDisp, in string URL) {
                // Trace: NavigateComplete2 clears the trap, so the next DocumentComplete sees
                // false, records the URL and swaps the monitor; a DocumentComplete without a
                // NavigateComplete2 before it sees true and reloads. The trap starts false, so the
                // first event counts as a navigation.
                if (!Refresh()) {
                    document = URL;
                    HandleNavigation(URL);
                } else {
                    if (String.Equals(document, URL) && monitor.TryGetTarget(out var val)) {
                        val.Reload();
                    }
                }
            }

            void DWebBrowserEvents2.NavigateComplete2(object pDisp, in string URL) {
                Trap();
            }

            private void HandleNavigation(String path) {
                handler.SwapMonitor(monitor, path);
            }

            private bool Refresh() {
                lock (sync) {
                    bool old = navigateTrap;
                    navigateTrap = true;
                    return old;
                }
            }

            private void Trap() {
                lock (sync) {
                    navigateTrap = false;
                }
            }
        }
    }
}
