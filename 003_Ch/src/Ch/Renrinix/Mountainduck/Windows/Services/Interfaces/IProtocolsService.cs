using System.ComponentModel;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.ViewModels;

namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface IProtocolsService
    {
        /// <summary>
        /// List of protocol view models, which notifies bound views when it changes.
        /// </summary>
        BindingList<ProtocolViewModel> ViewModels { get; }

        ProtocolViewModel Find(Protocol protocol);

        /// <summary>
        /// Mountain Duck should register as the default application to open known URI schemes. This method should only
        /// be invoked after user approval.
        /// </summary>
        void Register();
        
        void SetDefaultHandlers();
    }
}
