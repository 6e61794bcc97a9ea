/*
 * Code-behind for a menu item whose look is defined entirely in markup; the constructor only loads
 * that markup.
 */
using Ch.Cyberduck.Core.Preferences;

namespace Ch.Renrinix.Mountainduck.Windows.Controls
{
    /// <summary>
    /// Interaction logic for SyncQueueMenuItem.xaml
    /// </summary>
    public partial class SyncQueueMenuItem
        : System.Windows.Controls.MenuItem
    {
        public SyncQueueMenuItem()
        {
            this.InitializeComponent();
        }

    }
}
