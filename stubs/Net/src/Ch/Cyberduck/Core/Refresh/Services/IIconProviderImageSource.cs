// Stand-in for the core library's WPF layer: where the icon providers read an image by name.
using System.IO;

namespace Ch.Cyberduck.Core.Refresh.Services
{
    public interface IIconProviderImageSource
    {
        Stream GetStream(string name);
    }
}
