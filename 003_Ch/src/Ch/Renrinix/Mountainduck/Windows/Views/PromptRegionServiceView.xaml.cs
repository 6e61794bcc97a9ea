/*
 * Dialog laid out in its markup whose OK button closes it with a true dialog result.
 */
using System.Windows;

namespace ch.renrinix.mountainduck.windows.Views
{
    public partial class PromptRegionServiceView
    {
        public PromptRegionServiceView()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e) => DialogResult = true;
    }
}
