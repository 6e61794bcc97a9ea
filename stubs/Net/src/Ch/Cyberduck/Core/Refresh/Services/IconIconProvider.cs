// Stand-in for the core library's WPF layer: images as Windows icons (for the tray), cached; a missing image gives the system's application icon.
using System.Collections.Concurrent;
using System.Drawing;

namespace Ch.Cyberduck.Core.Refresh.Services
{
    public class IconIconProvider
    {
        private readonly IIconProviderImageSource source;
        private readonly ConcurrentDictionary<string, Icon> cache = new ConcurrentDictionary<string, Icon>();

        public IconIconProvider(IIconProviderImageSource source)
        {
            this.source = source;
        }

        public Icon GetResource(string name) => cache.GetOrAdd(name, Load);

        private Icon Load(string name)
        {
            using (var stream = source.GetStream(name)) {
                return stream == null ? SystemIcons.Application : new Icon(stream);
            }
        }
    }
}
