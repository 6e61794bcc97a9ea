// Stand-in for the ch.cyberduck core library (the registry of known protocols).
using System.Collections.Generic;
using System.Linq;

namespace ch.cyberduck.core
{
    public class ProtocolFactory
    {
        private static readonly ProtocolFactory global = new ProtocolFactory();

        private readonly List<Protocol> registered = new List<Protocol>();

        public static ProtocolFactory get() => global;

        public void register(params Protocol[] protocols)
        {
            foreach (var protocol in protocols)
            {
                if (registered.All(p => p.getIdentifier() != protocol.getIdentifier()))
                {
                    registered.Add(protocol);
                }
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike the library, which loads the bundled and installed
        /// connection profiles here.
        /// </summary>
        public void load()
        {
        }

        public java.util.List find()
        {
            var list = new java.util.ArrayList();
            foreach (var protocol in registered)
            {
                list.add(protocol);
            }
            return list;
        }

        public Protocol forName(string identifier) => registered.FirstOrDefault(p => p.getIdentifier() == identifier);

        public Protocol forType(Protocol.Type type) => registered.FirstOrDefault(p => p.getType() == type);
    }
}
