/*
 * Holds the protocol, credentials and login options for a login prompt, fixed at construction.
 * Title and Message are editable and raise ReactiveUI change notifications.
 */
using ch.renrinix.mountainduck.windows.Interop;
using ReactiveUI;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class LoginViewModel : ReactiveObject
    {
        private string title;
        private string message;

        public LoginViewModel(ProtocolViewModel protocol, CredentialsWrapper credentials, LoginOptionsWrapper loginOptions)
        {
            Protocol = protocol;
            Credentials = credentials;
            LoginOptions = loginOptions;
        }

        public ProtocolViewModel Protocol { get; }

        public CredentialsWrapper Credentials { get; }

        public LoginOptionsWrapper LoginOptions { get; }

        public string Title
        {
            get => title;
            // RaiseAndSetIfChanged stores the value and notifies only when it differs.
            set => this.RaiseAndSetIfChanged(ref title, value);
        }

        public string Message
        {
            get => message;
            set => this.RaiseAndSetIfChanged(ref message, value);
        }
    }
}
