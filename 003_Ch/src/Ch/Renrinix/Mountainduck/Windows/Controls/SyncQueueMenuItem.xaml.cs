using System.Windows.Controls;
using System.Windows.Markup;

namespace ch.renrinix.mountainduck.windows.Controls
{
    /// <summary>
    /// MenuItem to explain the amount of synchronization queue items.
    /// </summary>
    public partial class SyncQueueMenuItem : MenuItem, IComponentConnector
    {
        public SyncQueueMenuItem()
        {
            // Loads the XAML layout that shows the count of queued sync items.
            this.InitializeComponent();
        }
    }
}
