// Stand-in for the core library's WPF layer: images for Windows Forms controls (registered by the program; no line asks it for one).
namespace Ch.Cyberduck.Core.Refresh.Services
{
    public class WinFormsIconProvider
    {
        private readonly IIconProviderImageSource source;

        public WinFormsIconProvider(IIconProviderImageSource source)
        {
            this.source = source;
        }
    }
}
