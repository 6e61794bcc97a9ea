/*
 * Serves image streams by name from this assembly's Images resources. "application" is read from
 * the application's resources by path, and names missing here fall through to the wrapped image
 * source. Names are matched without their extension through a map built once in the constructor.
 */
using Ch.Cyberduck.Core.Refresh.Services;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows;

namespace ch.renrinix.mountainduck.windows.Services {
    public class MountainDuckImageSource : IIconProviderImageSource{
        private readonly CyberduckImageSource cyberduckImageSource;
        private readonly ResourceManager resourceManager = new ResourceManager("Images", typeof(MountainDuckImageSource).Assembly);

        private readonly Dictionary<string, string> resourceNameMap = new Dictionary<string, string>();

        public MountainDuckImageSource(CyberduckImageSource cyberduckImageSource) {
            this.cyberduckImageSource = cyberduckImageSource;

            // Invariant culture, created if needed, without falling back to parent cultures.
            foreach (System.Collections.DictionaryEntry entry in resourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false)) {
                string name = (string)entry.Key;
                // Map from name without extension to name with extension
                resourceNameMap[StripExtension(name)] = name;
            }
        }

        /// <summary>
        /// Provides the stream for an image located in the Images resources.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers")]
        public Stream GetStream(string name) {
            // Example: Folder.ico is lowercased and stripped to folder, which finds a resource
            // stored as folder.png; map keys keep their case, so only lowercase resource names can
            // match.
            name = name.ToLowerInvariant();

            if (name == "application") {
                // Some icons are taken by location instead of name
                return Application.GetResourceStream(new System.Uri("/application.ico", System.UriKind.RelativeOrAbsolute)).Stream;
            }

            if (!resourceNameMap.TryGetValue(StripExtension(name), out string resourceName)) {
                // fallback to Cyberduck images
                return cyberduckImageSource.GetStream(name);
            }
            return resourceManager.GetStream(resourceName);
        }

        private static string StripExtension(string path)
        {
            // A bare name has an empty directory, so Combine returns just the name: logo.png gives
            // logo.
            var dir = Path.GetDirectoryName(path);
            var name = Path.GetFileNameWithoutExtension(path);
            return Path.Combine(dir, name);
        }
    }
}
