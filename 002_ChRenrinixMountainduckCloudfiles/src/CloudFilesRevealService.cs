/*
 * Reveals a local file in Windows Explorer for one bookmark, passing along whether that bookmark
 * groups its sync roots; any exception turns into false. It also holds LocalDisposable, a
 * stack-only slot that owns at most one value and disposes the old value whenever it is replaced
 * or cleared.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles {
    using ch.cyberduck.core;
    using ch.cyberduck.core.local;
    using ch.cyberduck.core.preferences;

    using global::org.apache.logging.log4j;

    using System;

    public partial class CloudFilesRevealService : RevealService {
        private static readonly Logger log = LogManager.getLogger(typeof(CloudFilesRevealService).FullName);

        private readonly Host bookmark;

        // Use grouped divided sync roots
        private readonly bool groupedSyncRoots;

        public CloudFilesRevealService(Host bookmark, Preferences preferences) {
            this.bookmark = bookmark;
            // Read once from the bookmark's own preferences and fixed for the life of the service.
            this.groupedSyncRoots = HostPreferencesFactory.get(bookmark).getBoolean("cloudfiles.syncroots.group");
        }

        public bool reveal(Local file) {
            return RevealService.__DefaultMethods.reveal(this, file);
        }

        public bool reveal(Local file, bool select) {
            try {
                return RevealInExplorer(bookmark, file, select, groupedSyncRoots);
            }
            catch {
                return false;
            }
        }

        private ref struct LocalDisposable<T> {
            private readonly object _gate;
            private T value;

            /// <summary>
            /// Instances must come from this constructor: a default value has a null gate, and lock
            /// on null throws.
            /// </summary>
            public LocalDisposable() {
                value = default;
                _gate = new object();
            }

            public void Assign(T value) {
                SwapDispose(ref this.value, value, _gate);
            }

            public void Dispose() {
                SwapDispose(ref value, default, _gate);
            }

            private static void DisposeSafe(in T value) {
                if (value is IDisposable disposable) {
                    disposable.Dispose();
                }
            }

            /// <summary>
            /// Swaps under the lock but disposes outside it, so a slow Dispose never holds the
            /// gate. Values that aren't IDisposable are simply dropped.
            /// </summary>
            private static void SwapDispose(ref T target, T value, object gate) {
                T previous;
                lock (gate) {
                    previous = target;
                    target = value;
                }

                DisposeSafe(in previous);
            }
        }
    }
}
