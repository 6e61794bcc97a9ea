// Stand-in for ReactiveMarbles.ObservableEvents: the events of a WPF window as observables (as the generator makes them).
using System;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Windows;

namespace ReactiveMarbles.ObservableEvents
{
    public class RxWindowEvents
    {
        private readonly Window data;

        public RxWindowEvents(Window data)
        {
            this.data = data;
        }

        public IObservable<RoutedEventArgs> Loaded => Observable.FromEvent<RoutedEventHandler, RoutedEventArgs>(
            h => (s, e) => h(e), h => data.Loaded += h, h => data.Loaded -= h);

        public IObservable<CancelEventArgs> Closing => Observable.FromEvent<CancelEventHandler, CancelEventArgs>(
            h => (s, e) => h(e), h => data.Closing += h, h => data.Closing -= h);
    }
}
