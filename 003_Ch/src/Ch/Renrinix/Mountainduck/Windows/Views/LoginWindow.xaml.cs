/*
 * Sets up the login dialog. On load it binds the view model and fills the password box; clicking
 * Login copies the password back and sets DialogResult to true.
 */
using ch.renrinix.mountainduck.windows.ViewModels;
using ReactiveUI;

namespace ch.renrinix.mountainduck.windows.Views
{
    public partial class LoginWindow
    {
        public LoginWindow()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                DataContext = ViewModel;
                Password.Password = ViewModel.Credentials.Password;
            };
            Login.Click += (s, e) =>
            {
                ViewModel.Credentials.Password = Password.Password;
                DialogResult = true;
            };
        }
    }

    /// <summary>
    /// Gives ReactiveWindow&lt;LoginViewModel&gt; a non-generic name, which XAML needs in order to
    /// refer to it.
    /// </summary>
    public abstract class LoginWindowBase : ReactiveWindow<LoginViewModel> { }
}
