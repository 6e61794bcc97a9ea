/*
 * Declares one method that builds a LoginViewModel from a protocol, credentials and login options.
 */
using ch.renrinix.mountainduck.windows.Interop;

namespace ch.renrinix.mountainduck.windows.ViewModels.Factories
{
    public interface ILoginViewModelFactory
    {
        LoginViewModel Create(ProtocolViewModel protocol, CredentialsWrapper credentials, LoginOptionsWrapper loginOptions);
    }
}
