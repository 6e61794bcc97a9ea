// Stand-in for the core library's WPF layer: images as WPF bitmaps of a given size, cached; a missing image gives a blank one.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ch.cyberduck.core;

namespace Ch.Cyberduck.Core.Refresh.Services
{
    public class WpfIconProvider
    {
        private readonly IIconProviderImageSource source;
        private readonly ConcurrentDictionary<(string, int), BitmapSource> cache = new ConcurrentDictionary<(string, int), BitmapSource>();

        public WpfIconProvider(IIconProviderImageSource source)
        {
            this.source = source;
        }

        public BitmapSource GetIcon(Protocol protocol, int size) => GetResource(protocol.getIdentifier(), size);

        public BitmapSource GetDisk(Protocol protocol, int size) => GetResource(protocol.getIdentifier(), size);

        public BitmapSource GetResource(string name, int size) => cache.GetOrAdd((name, size), key => Load(key.Item1, key.Item2));

        private BitmapSource Load(string name, int size)
        {
            BitmapSource image;
            using (var stream = source.GetStream(name)) {
                if (stream == null) {
                    image = BitmapSource.Create(size, size, 96, 96, PixelFormats.Pbgra32, null, new byte[size * size * 4], size * 4);
                } else {
                    var frame = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames
                        .OrderBy(f => Math.Abs(f.PixelWidth - size)).First();
                    image = new TransformedBitmap(frame, new ScaleTransform((double)size / frame.PixelWidth, (double)size / frame.PixelHeight));
                }
            }
            image.Freeze();
            return image;
        }
    }
}
