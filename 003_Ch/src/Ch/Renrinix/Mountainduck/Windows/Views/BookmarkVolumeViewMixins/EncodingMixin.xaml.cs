/*
 * Code-behind for the encoding mixin; it only loads its XAML components.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class EncodingMixin
    {
        public EncodingMixin()
        {
            InitializeComponent();
        }
    }
}
