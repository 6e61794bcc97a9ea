// Stand-in for the ch.cyberduck core library (a key file): the signature cannot be checked here, so every key is refused.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core.aquaticprime
{
    public class KeyfileLicense : License
    {
        private readonly Local file;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public KeyfileLicense(Local file)
        {
            this.file = file;
            if (file != null && file.isFile())
            {
                try
                {
                    var elements = XDocument.Load(file.getAbsolute()).Descendants("dict").FirstOrDefault()?.Elements().ToList()
                                   ?? new List<XElement>();
                    for (var i = 0; i + 1 < elements.Count; i += 2)
                    {
                        if (elements[i].Name == "key")
                        {
                            values[elements[i].Value] = elements[i + 1].Value;
                        }
                    }
                }
                catch (System.Xml.XmlException)
                {
                }
            }
        }

        public string getValue(string property) => values.TryGetValue(property, out var value) ? value : null;

        /// <summary>
        /// Always fails in this stub, unlike the library, which checks the key file's signature and
        /// accepts a valid key.
        /// </summary>
        public bool verify(LicenseVerifierCallback callback)
        {
            callback.failure(file == null
                ? new InvalidLicenseException("Missing registration", "No registration key found")
                : new InvalidLicenseException("Not a valid registration key", $"{file.getName()} is not a valid registration key"));
            return false;
        }

        public override string ToString() => getValue("Name") ?? (file == null ? "Not registered" : file.getName());
    }
}
