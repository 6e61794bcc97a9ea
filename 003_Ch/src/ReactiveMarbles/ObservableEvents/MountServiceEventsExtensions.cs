// Stand-in for the ReactiveMarbles.ObservableEvents source generator: the Events() entry point it makes for IMountService.
using ch.renrinix.mountainduck.windows.Services.Interfaces;

namespace ReactiveMarbles.ObservableEvents
{
    internal static class MountServiceEventsExtensions
    {
        public static RxIMountServiceEvents Events(this IMountService item) => new RxIMountServiceEvents(item);
    }
}
