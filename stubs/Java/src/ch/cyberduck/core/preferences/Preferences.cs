// Stand-in for the ch.cyberduck core library (Preferences: properties over defaults, saved to a file when one is given; read and set from any thread).
using System.Collections.Concurrent;
using System.IO;
using System.Linq;

namespace ch.cyberduck.core.preferences
{
    public class Preferences : PreferencesReader
    {
        private readonly ConcurrentDictionary<string, string> defaults = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> properties = new ConcurrentDictionary<string, string>();
        private readonly string file;

        public Preferences()
        {
        }

        public Preferences(string file)
        {
            this.file = file;
        }

        /// <summary>
        /// Only a handful of defaults are set in this stub, where the library's setDefaults fills
        /// in a far larger set, so most keys read back as null here.
        /// </summary>
        protected virtual void setDefaults()
        {
            setDefault("local.user.home", System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile));
            setDefault("connection.login.name", System.Environment.UserName);
            setDefault("connection.login.anon.name", "anonymous");
            setDefault("cryptomator.enable", "true");
            setDefault("cryptomator.vault.masterkey.filename", "masterkey.cryptomator");
            setDefault("cryptomator.vault.config.filename", "vault.cryptomator");
            setDefault("cryptomator.vault.pepper", string.Empty);
        }

        public virtual void load()
        {
            setDefaults();
            if (file != null && File.Exists(file))
            {
                foreach (var line in File.ReadAllLines(file))
                {
                    int i = line.IndexOf('=');
                    if (i > 0)
                    {
                        properties[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                }
            }
        }

        public virtual void save()
        {
            if (file != null)
            {
                lock (properties) File.WriteAllLines(file, properties.Select(p => p.Key + "=" + p.Value));
            }
        }

        public void setDefault(string property, string value) => defaults[property] = value;

        protected void setDefaults(java.util.Map values)
        {
            foreach (java.util.Map.Entry entry in values.entrySet())
            {
                setDefault((string)entry.getKey(), (string)entry.getValue());
            }
        }

        public sealed class Version
        {
            private readonly java.lang.Package package;

            public Version() : this(((java.lang.Class)typeof(Preferences)).getPackage())
            {
            }

            public Version(java.lang.Package package)
            {
                this.package = package;
            }

            public string getImplementation() => package.getImplementationVersion();

            public override string ToString() => getImplementation();
        }

        public string getDefault(string property) => defaults.TryGetValue(property, out var v) ? v : null;

        public virtual string getProperty(string property) =>
            properties.TryGetValue(property, out var v) ? v : getDefault(property);

        public void setProperty(string property, string value)
        {
            properties[property] = value;
            save();
        }

        public void setProperty(string property, bool value) => setProperty(property, value ? "true" : "false");

        public void setProperty(string property, long value) => setProperty(property, value.ToString());

        public bool getBoolean(string property)
        {
            var v = getProperty(property);
            return v != null && (v.Equals("true", System.StringComparison.OrdinalIgnoreCase) || v == "yes");
        }

        public int getInteger(string property) => (int)getLong(property);

        public long getLong(string property)
        {
            var v = getProperty(property);
            return v != null && double.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d)
                ? (long)d
                : -1;
        }

        public java.util.List getList(string property)
        {
            var list = new java.util.ArrayList();
            var v = getProperty(property);
            if (!string.IsNullOrEmpty(v))
            {
                foreach (var item in v.Split(new[] { ' ', '\n', '\r', '\t' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    list.add(item);
                }
            }
            return list;
        }
    }
}
