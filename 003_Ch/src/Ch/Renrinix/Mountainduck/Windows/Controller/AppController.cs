/*
 * Base class for the app's controllers. It gives each one the running App, the core preferences
 * and a logger, plus an Enable hook. It wraps the standard dispose pattern so that subclasses only
 * override OnDispose, which runs once whether the controller is disposed explicitly or finalized.
 */
using System;
using org.apache.logging.log4j;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using Splat;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public abstract class AppController: IDisposable
    {
        public abstract Logger Log { get; }

        /// <summary>
        /// Captured once at construction. It is null if the current WPF application is not an App.
        /// </summary>
        public App App { get; } = System.Windows.Application.Current as App;

        public ch.cyberduck.core.preferences.Preferences Preferences => App.GetInstance<ch.cyberduck.core.preferences.Preferences>();

        private bool disposedValue;

        protected AppController()
        {
        }

        ~AppController()
        {
            // Do not change this code. Put cleanup code in "OnDispose(bool disposing)" method
            Dispose(false);
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in "OnDispose(bool disposing)" method
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Enable() => OnEnable();

        protected virtual void OnDispose(bool disposing)
        {
        }

        protected virtual void OnEnable()
        {
        }

        /// <summary>
        /// The disposedValue flag stops a second Dispose, or a finalizer after Dispose, from
        /// running OnDispose again. The disposing argument is false only when called from the
        /// finalizer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                OnDispose(disposing);
                disposedValue = true;
            }
        }
    }
}
