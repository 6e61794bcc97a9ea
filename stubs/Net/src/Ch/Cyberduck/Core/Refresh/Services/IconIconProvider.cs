// Stand-in for the core library's WPF layer: images as Windows icons (for the tray), a new icon each call (its taker disposes it); a missing image gives a copy of the system's application icon.
using System.Drawing;

namespace Ch.Cyberduck.Core.Refresh.Services
{
    public class IconIconProvider
    {
        private readonly IIconProviderImageSource source;

        public IconIconProvider(IIconProviderImageSource source)
        {
            this.source = source;
        }

        public Icon GetResource(string name)
        {
            using (var stream = source.GetStream(name)) {
                return stream == null ? (Icon)SystemIcons.Application.Clone() : new Icon(stream);
            }
        }
    }
}
