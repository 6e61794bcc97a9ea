/*
 * Lets the user pick a bookmark's protocol from the list supplied by the protocols service. The
 * selection is looked up from the host's protocol on each change, and choosing an entry writes its
 * protocol back to the host.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services.Interfaces;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    public class ProtocolSelectorViewModel : ReactiveObject
    {
        private readonly BackedHostBridge host;
        private readonly ObservableAsPropertyHelper<ProtocolViewModel> protocolProperty;

        public IReadOnlyCollection<ProtocolViewModel> Protocols { get; }

        public ProtocolViewModel SelectedProtocol
        {
            get => protocolProperty.Value;
            // Value must not be null, since its Protocol is read without a check.
            set => host.Protocol = value.Protocol;
        }

        public bool Available { get; }

        public ProtocolSelectorViewModel(BackedHostBridge host, IProtocolsService protocols,
            Preferences preferences)
        {
            this.host = host;

            Protocols = protocols.ViewModels;

            // Read once, so a later preference change does not affect this instance.
            Available = preferences.getBoolean("bookmark.protocol.configurable");

            host.WhenAnyValue(v => v.Protocol)
                .Select(protocols.Find)
                .ToProperty(this, v => v.SelectedProtocol, out protocolProperty, false);
        }
    }
}
