/*
 * Code-behind for the timezone mixin; it only loads its XAML components.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class TimezoneMixin
    {
        public TimezoneMixin()
        {
            InitializeComponent();
        }
    }
}
