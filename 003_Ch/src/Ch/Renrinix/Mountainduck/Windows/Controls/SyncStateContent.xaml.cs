using System.Windows.Controls;
using System.Windows.Markup;

namespace ch.renrinix.mountainduck.windows.Controls
{
    /// <summary>
    /// An explanator synchronization icon to visually explain the sync state.
    /// </summary>
    public partial class SyncStateContent : UserControl, IComponentConnector
    {
        public SyncStateContent()
        {
            // Loads the XAML layout holding the sync state icon.
            this.InitializeComponent();
        }
    }
}
