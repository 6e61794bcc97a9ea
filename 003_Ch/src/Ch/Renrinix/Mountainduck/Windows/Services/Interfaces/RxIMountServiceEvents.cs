using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// Observable wrappers for the events of a mount service
    /// </summary>
    internal class RxIMountServiceEvents
    {
        /// <summary>
        /// Each subscription attaches its own handler to this service and detaches it when the
        /// subscription is disposed.
        /// </summary>
        private readonly IMountService _data;

        public RxIMountServiceEvents(IMountService data)
        {
            _data = data;
        }

        /// <summary>
        /// Observable implementation of the default mount event
        /// </summary>
        public IObservable<Host> Mounted => Observable.Create<Host>(obs =>
        {
            // Only the host is forwarded; the sender is discarded.
            EventHandler<Host> handler = (sender, e) => obs.OnNext(e);
            _data.Mounted += handler;
            // Detaching on dispose keeps the service from holding disposed subscribers alive.
            return Disposable.Create(() => _data.Mounted -= handler);
        });

        /// <summary>
        /// Observable implementation of the default unmount event
        /// </summary>
        public IObservable<Host> Unmounted => Observable.Create<Host>(obs =>
        {
            EventHandler<Host> handler = (sender, e) => obs.OnNext(e);
            _data.Unmounted += handler;
            return Disposable.Create(() => _data.Unmounted -= handler);
        });
    }
}
