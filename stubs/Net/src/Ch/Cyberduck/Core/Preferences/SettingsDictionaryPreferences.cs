// Stand-in for the core library's Windows preferences: user properties in a file under the local application data, defaults and factories set by subclasses, locales from the *.lproj folders beside the program.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Ch.Cyberduck.Core.Preferences
{
    public class SettingsDictionaryPreferences : ch.cyberduck.core.preferences.Preferences
    {
        public SettingsDictionaryPreferences() : base(SettingsFile())
        {
        }

        private static string SettingsFile()
        {
            var folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Assembly.GetEntryAssembly()?.GetName().Name ?? "Application");
            Directory.CreateDirectory(folder);
            return System.IO.Path.Combine(folder, "user.properties");
        }

        protected override void setDefaults()
        {
            base.setDefaults();
            setFactories();
        }

        protected virtual void setFactories()
        {
        }

        public virtual java.util.List applicationLocales()
        {
            var locales = new java.util.ArrayList();
            foreach (var folder in Directory.EnumerateDirectories(AppContext.BaseDirectory, "*.lproj")) {
                locales.add(System.IO.Path.GetFileNameWithoutExtension(folder));
            }
            return locales;
        }

        protected string GetDefaultLanguage()
        {
            var locales = applicationLocales();
            var culture = CultureInfo.CurrentUICulture;
            foreach (var name in new[] { culture.Name.Replace('-', '_'), culture.TwoLetterISOLanguageName }) {
                if (locales.contains(name)) {
                    return name;
                }
            }
            return "en";
        }
    }
}
