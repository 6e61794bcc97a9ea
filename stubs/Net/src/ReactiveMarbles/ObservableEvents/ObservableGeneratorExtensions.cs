// Stand-in for ReactiveMarbles.ObservableEvents: the generated Events() entry points for WPF types.
using System.Windows;

namespace ReactiveMarbles.ObservableEvents
{
    public static class ObservableGeneratorExtensions
    {
        public static RxWindowEvents Events(this Window item) => new RxWindowEvents(item);
    }
}
