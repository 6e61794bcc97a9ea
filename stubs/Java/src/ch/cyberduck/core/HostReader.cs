// Stand-in for the ch.cyberduck core library (a bookmark as a property list file).
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ch.cyberduck.core
{
    public class HostReader
    {
        /// <summary>
        /// Where the file is missing, is not XML, lacks a dict or names no known protocol, this
        /// stub returns null; the library's reader throws an access denied exception for a file it
        /// cannot read or parse.
        /// </summary>
        public Host read(Local file)
        {
            if (!file.isFile())
            {
                return null;
            }
            XElement dict;
            try
            {
                dict = XDocument.Load(file.getAbsolute()).Root?.Element("dict");
            }
            catch (XmlException)
            {
                return null;
            }
            if (dict == null)
            {
                return null;
            }
            var elements = dict.Elements().ToList();
            string value(string key)
            {
                var index = elements.FindIndex(e => e.Name == "key" && e.Value == key);
                return index < 0 || index + 1 >= elements.Count ? null : elements[index + 1].Value;
            }
            var protocol = ProtocolFactory.get().forName(value("Protocol"));
            if (protocol == null)
            {
                return null;
            }
            var host = new Host(protocol, value("Hostname"));
            if (int.TryParse(value("Port"), out var port))
            {
                host.setPort(port);
            }
            host.setUuid(value("UUID") ?? host.getUuid());
            host.setNickname(value("Nickname"));
            host.setDefaultPath(value("Path"));
            host.setComment(value("Comment"));
            host.setEncoding(value("Encoding"));
            host.setRegion(value("Region"));
            host.getCredentials().setUsername(value("Username"));
            var labels = elements.SkipWhile(e => !(e.Name == "key" && e.Value == "Labels")).Skip(1).FirstOrDefault();
            if (labels?.Name == "array")
            {
                foreach (var label in labels.Elements("string"))
                {
                    host.getLabels().add(label.Value);
                }
            }
            return host;
        }

        public void write(Host host, Local file)
        {
            var dict = new XElement("dict");
            void add(string key, string value)
            {
                if (value != null)
                {
                    dict.Add(new XElement("key", key), new XElement("string", value));
                }
            }
            add("Protocol", host.getProtocol().getIdentifier());
            add("Nickname", host.getNickname());
            add("UUID", host.getUuid());
            add("Hostname", host.getHostname());
            add("Port", host.getPort().ToString());
            add("Username", host.getCredentials()?.getUsername());
            add("Path", host.getDefaultPath());
            add("Comment", host.getComment());
            add("Encoding", host.getEncoding());
            add("Region", host.getRegion());
            dict.Add(new XElement("key", "Labels"),
                new XElement("array", host.getLabels().Cast<object>().Select(l => new XElement("string", l))));
            new XDocument(new XElement("plist", new XAttribute("version", "1.0"), dict)).Save(file.getAbsolute());
        }
    }
}
