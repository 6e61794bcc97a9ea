using System.Windows.Controls;
using System.Windows.Markup;

namespace ch.renrinix.mountainduck.windows.Controls
{
    /// <summary>
    /// Shows the last synchronized item with date and icon.
    /// </summary>
    public partial class SyncHistoryMenuItem : MenuItem, IComponentConnector
    {
        public SyncHistoryMenuItem()
        {
            // Loads the XAML layout that shows the last synchronized item.
            this.InitializeComponent();
        }
    }
}
