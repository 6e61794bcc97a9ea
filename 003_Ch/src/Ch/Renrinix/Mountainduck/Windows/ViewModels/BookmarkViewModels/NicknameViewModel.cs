/*
 * Shows a bookmark's display name, recomputed from the whole host whenever its nickname, protocol
 * or hostname changes, while edits go to the raw nickname on the host.
 */
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Interop;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    public class NicknameViewModel : ReactiveObject
    {
        private readonly BackedHostBridge host;
        private readonly ObservableAsPropertyHelper<string> nameProperty;

        public bool Available { get; }

        public string Name
        {
            get => nameProperty.Value;
            set => host.Nickname = value;
        }

        public NicknameViewModel(BackedHostBridge host, Preferences preferences)
        {
            this.host = host;

            Available = preferences.getBoolean("bookmark.name.configurable");

            // Each WhenAnyValue emits its current value on subscription, so the name is computed
            // three times at once and again after any of the three changes.
            Observable.Merge(
                    host.WhenAnyValue(v => v.Nickname).Select(_ => Unit.Default),
                    host.WhenAnyValue(v => v.Protocol).Select(_ => Unit.Default),
                    host.WhenAnyValue(v => v.Hostname).Select(_ => Unit.Default)
                )
                .Select(_ => BookmarkNameProvider.toString(host.Store))
                .ToProperty(this, x => x.Name, out nameProperty, false);
        }
    }
}
