/*
 * Code-behind for the server mixin; it loads its XAML components and nothing else.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class ServerMixin
    {
        public ServerMixin()
        {
            InitializeComponent();
        }
    }
}
