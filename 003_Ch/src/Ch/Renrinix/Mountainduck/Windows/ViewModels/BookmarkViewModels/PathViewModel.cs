/*
 * Mirrors a bookmark's default path for editing and exposes whether the host's current protocol
 * lets the path be configured.
 */
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Interop;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    public class PathViewModel : ReactiveObject
    {
        private readonly BackedHostBridge host;
        private readonly ObservableAsPropertyHelper<string> pathProperty;

        [ObservableAsProperty]
        public bool Available { get; }

        public string Path
        {
            get => pathProperty.Value;
            set => host.DefaultPath = value;
        }

        public PathViewModel(BackedHostBridge host, Preferences preferences)
        {
            this.host = host;

            // The attribute-generated Available property is updated on every protocol change, so
            // switching protocols can enable or disable the field.
            this.host
                .WhenAnyValue(s => s.Protocol)
                .Select(v => v.isPathConfigurable())
                .ToPropertyEx(this, v => v.Available);

            this.host.WhenAnyValue(v => v.DefaultPath)
                .ToProperty(this, v => v.Path, out pathProperty, false);
        }
    }
}
