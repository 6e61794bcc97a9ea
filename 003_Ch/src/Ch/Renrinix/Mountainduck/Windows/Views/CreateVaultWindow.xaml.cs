/*
 * Dialog for creating a vault, backed by a new NewVaultViewModel. Its buttons close it with
 * DialogResult set to true or false.
 */
using System.Windows;
using System.Windows.Controls;
using ch.renrinix.mountainduck.windows.ViewModels;

namespace ch.renrinix.mountainduck.windows.Views
{
	public partial class CreateVaultWindow : Window
	{
		public CreateVaultWindow()
		{
			InitializeComponent();
			DataContext = new NewVaultViewModel();
			// PasswordBox.Password is not bindable, so each change is copied into the view model
			// by hand.
			PassphraseBox.PasswordChanged += (s, e) => ((NewVaultViewModel)DataContext).Passphrase = PassphraseBox.Password;
		}

		private static void CloseWithResult(Window window, bool? value)
		{
			window.DialogResult = value;
			window.Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			CloseWithResult(this, false);
		}

		private void CreateButton_Click(object sender, RoutedEventArgs e)
		{
			CloseWithResult(this, true);
		}
	}
}
