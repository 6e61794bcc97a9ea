/*
 * Declares the creation methods for a bookmark view model and each of its parts, all keyed on the
 * backed host and, where needed, credentials or login options. When it is served by AutoFactory,
 * each method's arguments go to the constructor of its return type, and null arguments are
 * dropped.
 */
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels;

namespace ch.renrinix.mountainduck.windows.ViewModels.Factories
{
    public interface IBookmarkViewModelFactory
    {
        /// <summary>
        /// Takes the factory itself as an argument, so the created view model can receive it as a
        /// constructor parameter.
        /// </summary>
        BookmarkViewModel Create(BackedHostBridge host, CredentialsWrapper credentials, LoginOptionsWrapper loginOptions, IBookmarkViewModelFactory factory);

        CredentialsWrapper CreateCredentialsWrapper(Credentials credentials);

        CredentialsViewModel CreateCredentials(CredentialsWrapper credentials, LoginOptionsWrapper loginOptions);

        EncodingViewModel CreateEncoding(BackedHostBridge host);

        LabelsViewModel CreateLabels(BackedHostBridge host);

        MountOptionsViewModel CreateMountOptions(BackedHostBridge host);

        NicknameViewModel CreateNickname(BackedHostBridge host);

        PathViewModel CreatePath(BackedHostBridge host);

        ProtocolSelectorViewModel CreateProtocolSelector(BackedHostBridge host);

        ServerViewModel CreateServer(BackedHostBridge host, CredentialsWrapper credentials);

        TimezoneViewModel CreateTimezone(BackedHostBridge host);

        URLDisplayViewModel CreateURLDisplay(BackedHostBridge host, CredentialsWrapper credentials);
    }
}
