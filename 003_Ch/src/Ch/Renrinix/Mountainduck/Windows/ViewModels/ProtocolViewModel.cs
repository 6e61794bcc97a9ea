/*
 * Wraps a protocol. Description and ToString both return its name, so list controls display the
 * name.
 */
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class ProtocolViewModel
    {
        public ProtocolViewModel(Protocol protocol)
        {
            Protocol = protocol;
        }

        public Protocol Protocol { get; }

        public string Description => Protocol.getName();

        public override string ToString() => Description;
    }
}
