/*
 * Code-behind for a menu item whose content is declared entirely in its XAML.
 */
using System.Windows.Controls;

namespace ch.renrinix.mountainduck.windows.Controls {
    /// <summary>
    /// Interaction logic for HostGroupMenuItem.xaml
    /// </summary>
    public partial class HostGroupMenuItem : MenuItem
    {
        public HostGroupMenuItem()
        {
            InitializeComponent();
        }
    }
}
