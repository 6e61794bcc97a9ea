// Stand-in for the core library's WPF layer: an image by name at its own size (null when the image source lacks it).
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ch.Cyberduck.Core.Refresh.Services;

namespace Ch.Cyberduck.Core.Refresh
{
    public class Images
    {
        private readonly IIconProviderImageSource source;

        public Images(IIconProviderImageSource source)
        {
            this.source = source;
        }

        public ImageSource Get(string name)
        {
            using (var stream = source.GetStream(name)) {
                return stream == null ? null : BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
