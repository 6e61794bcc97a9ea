// Stand-in for the ch.cyberduck core library (finds registration keys); the factory class is named by a preference.
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.aquaticprime
{
    public class LicenseFactory
    {
        public static License get(Local file) => create().open(file);

        public static License find(LicenseVerifierCallback callback)
        {
            var directory = SupportDirectoryFinderFactory.get().find();
            if (directory.exists())
            {
                var factory = create();
                foreach (var file in System.IO.Directory.GetFiles(directory.getAbsolute(), "*." + factory.getExtension()))
                {
                    var license = factory.open(LocalFactory.get(file));
                    if (license.verify(callback))
                    {
                        return license;
                    }
                }
            }
            return new KeyfileLicense(null);
        }

        protected virtual string getExtension() => "license";

        protected virtual License open(Local file) => new KeyfileLicense(file);

        private static LicenseFactory create()
        {
            var name = PreferencesFactory.get().getProperty("factory.licensefactory.class");
            var type = name == null ? null : Type.GetType(name);
            return type == null ? new LicenseFactory() : (LicenseFactory)Activator.CreateInstance(type);
        }
    }
}
