/*
 * Code-behind for the mount options mixin; it loads its XAML components and nothing else.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class MountOptionsMixin
    {
        public MountOptionsMixin()
        {
            InitializeComponent();
        }
    }
}
