/*
 * Code-behind for a user control whose layout comes from markup, loaded by InitializeComponent in
 * the constructor.
 */
namespace Ch.Renrinix.Mountainduck.Windows.Controls
{
    /// <summary>
    /// Interaction logic for SyncStateContent.xaml
    /// </summary>
    public partial class SyncStateContent
        : System.Windows.Controls.UserControl
    {
        public SyncStateContent()
        {
            this.InitializeComponent();
        }

    }
}
