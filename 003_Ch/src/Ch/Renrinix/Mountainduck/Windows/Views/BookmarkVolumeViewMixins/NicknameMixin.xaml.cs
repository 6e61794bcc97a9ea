/*
 * Code-behind for the nickname mixin; it only initialises its XAML-defined components.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class NicknameMixin
    {
        public NicknameMixin()
        {
            InitializeComponent();
        }
    }
}
