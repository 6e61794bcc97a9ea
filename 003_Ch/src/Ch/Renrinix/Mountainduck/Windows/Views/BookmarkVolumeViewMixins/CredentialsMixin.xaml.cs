/*
 * Copies each password box change into the view model's credentials, one way only, because the box
 * has no bindable password.
 */
namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public partial class CredentialsMixin
    {
        public CredentialsMixin()
        {
            InitializeComponent();
            Password.PasswordChanged += (s, e) => ViewModel.Credentials.Password = Password.Password;
        }
    }
}
