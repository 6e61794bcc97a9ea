/*
 * Code-behind for the protocol selector mixin; it only loads its XAML components.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class ProtocolSelectorMixin
    {
        public ProtocolSelectorMixin()
        {
            InitializeComponent();
        }
    }
}
