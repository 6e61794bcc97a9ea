/*
 * Code-behind for the path mixin; it only initialises its XAML-defined components.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class PathMixin
    {
        public PathMixin()
        {
            InitializeComponent();
        }
    }
}
