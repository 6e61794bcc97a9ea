/*
 * Base for bindable view models: raises property change events, exposes the current preferences
 * and provides the standard dispose pattern for subclasses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.windows
{
    public abstract class NotifyBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected static Preferences Preferences => PreferencesFactory.get();

        /// <summary>
        /// With no argument, the calling member's name is used.
        /// </summary>
        protected void Notify([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyAuto(string propertyName)
        {
            Notify(propertyName);
        }

        protected void NotifyAll()
        {
            // An empty name tells WPF bindings that all properties changed.
            Notify(string.Empty);
        }

        /// <summary>
        /// Stores the value and notifies only when the default equality comparer sees a difference;
        /// e.g. setting a field holding 3 to 3 returns false without an event.
        /// </summary>
        protected bool RaiseSetIfChanged<TValue>(ref TValue field, TValue value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<TValue>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            Notify(propertyName);
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Override to free resources; Dispose calls this with true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public abstract class NotifyBase<T> : NotifyBase where T : NotifyBase<T>
    {
    }
}
