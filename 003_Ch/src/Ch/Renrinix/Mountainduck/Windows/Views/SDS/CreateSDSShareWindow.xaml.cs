/*
 * Share-creation dialog: both passphrase boxes copy their text into the data context on every
 * change, since a WPF PasswordBox can't data-bind its password. Create queues a check on the
 * dispatcher that closes the window only when the context reports no errors.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace ch.renrinix.mountainduck.windows.Views.SDS
{
    public partial class CreateSDSShareWindow
    {
        public CreateSDSShareWindow()
        {
            InitializeComponent();
            Passphrase.PasswordChanged += (s, e) => ((dynamic)DataContext).Passphrase = Passphrase.Password;
            PassphraseConfirmation.PasswordChanged += (s, e) => ((dynamic)DataContext).PassphraseConfirmation = PassphraseConfirmation.Password;
        }

        private void Create_Click(object sender, RoutedEventArgs e) => Dispatcher.BeginInvoke(new Action(() =>
        {
            if (!((INotifyDataErrorInfo)DataContext).HasErrors)
            {
                Close();
            }
        }));
    }
}
