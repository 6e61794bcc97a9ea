/*
 * Base class for the dispose pattern: the public Dispose and the finalizer both route to
 * Dispose(bool), which runs the subclass cleanup hooks at most once. Subclasses override the two
 * hook methods rather than Dispose itself.
 */
using System;
using System.Threading;

namespace ch.renrinix.mountainduck.windows.Reporting {
    public abstract class Disposable : IDisposable {
        private int disposed;

        public bool IsDisposed {
            get { return disposed == 1; }
        }

        protected Disposable() {
            disposed = 0;
        }

        ~Disposable() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            // The atomic swap from 0 to 1 lets only the first caller run cleanup, whether that is
            // a thread or the finalizer. Later calls do nothing. Managed resources are released
            // only on an explicit Dispose.
            if(Interlocked.CompareExchange(ref disposed, 1, 0) == 0) {
                if(disposing) {
                    DisposeManagedResources();
                }
                DisposeUnmanagedResources();
            }
        }

        protected virtual void DisposeManagedResources() {
        }

        protected virtual void DisposeUnmanagedResources() {
        }
    }
}
