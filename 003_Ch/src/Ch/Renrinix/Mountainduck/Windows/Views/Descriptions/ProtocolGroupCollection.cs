/*
 * Index gives the position of a protocol's type name, or Count when it is unlisted: with three
 * names listed, an unlisted type gets 3.
 */
using System.Collections.ObjectModel;
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.windows.Views.Descriptions
{
    public class ProtocolGroupCollection : Collection<string>
    {
        public int Index(Protocol protocol)
        {
            var index = IndexOf(protocol.getType().name());
            return index < 0 ? Count : index;
        }
    }
}
