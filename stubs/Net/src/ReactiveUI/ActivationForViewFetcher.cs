// Stand-in for ReactiveUI.WPF: a WPF element is active while it is loaded.
using System;
using System.Reactive.Linq;
using System.Windows;

namespace ReactiveUI
{
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view) => typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            if (view is not FrameworkElement element) {
                return Observable.Empty<bool>();
            }
            // Only Loaded and Unloaded count here; ReactiveUI also deactivates views whose
            // IsHitTestVisible turns false.
            var loaded = Observable.FromEvent<RoutedEventHandler, bool>(
                h => (s, e) => h(true), h => element.Loaded += h, h => element.Loaded -= h);
            var unloaded = Observable.FromEvent<RoutedEventHandler, bool>(
                h => (s, e) => h(false), h => element.Unloaded += h, h => element.Unloaded -= h);
            return loaded.Merge(unloaded).DistinctUntilChanged();
        }
    }
}
