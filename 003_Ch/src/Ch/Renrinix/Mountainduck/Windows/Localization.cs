/*
 * Gives the product name from this assembly's AssemblyProduct attribute, or null if that attribute
 * is absent, and the localized About title built from it.
 */
using System.Reflection;
using ch.renrinix.mountainduck.windows.i18n;

namespace ch.renrinix.mountainduck.windows
{
    public static class Localization
    {
        public static string AssemblyProduct => typeof(Localization).Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;

        public static string About => Strings.Localize("About {0}", AssemblyProduct);
    }
}
