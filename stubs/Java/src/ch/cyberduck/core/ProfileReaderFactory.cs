// Stand-in for the ch.cyberduck core library (reads a connection profile: the registered protocol it names).
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ch.cyberduck.core
{
    public static class ProfileReaderFactory
    {
        public static Reader get() => new Reader();

        public sealed class Reader
        {
            public object read(Local file)
            {
                if (!file.isFile())
                {
                    return null;
                }
                try
                {
                    var elements = XDocument.Load(file.getAbsolute()).Root?.Element("dict")?.Elements().ToList();
                    var index = elements?.FindIndex(e => e.Name == "key" && e.Value == "Protocol") ?? -1;
                    // Gives the registered protocol named under the Protocol key, not a Profile
                    // read from the file as the library's reader returns.
                    return index < 0 || index + 1 >= elements.Count ? null : ProtocolFactory.get().forName(elements[index + 1].Value);
                }
                catch (XmlException)
                {
                    return null;
                }
            }
        }
    }
}
