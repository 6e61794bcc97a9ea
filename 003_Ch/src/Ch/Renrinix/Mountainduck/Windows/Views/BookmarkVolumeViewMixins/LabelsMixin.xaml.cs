/*
 * Code-behind for the labels mixin; it only loads its XAML components.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class LabelsMixin
    {
        public LabelsMixin()
        {
            InitializeComponent();
        }
    }
}
