/*
 * Code-behind for the URL display mixin; it only initialises its XAML-defined components.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class URLDisplayMixin
    {
        public URLDisplayMixin()
        {
            InitializeComponent();
        }
    }
}
