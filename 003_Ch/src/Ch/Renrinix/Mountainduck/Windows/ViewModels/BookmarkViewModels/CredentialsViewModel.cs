/*
 * Exposes a bookmark's credentials and login options to the UI as reactive, read-only properties.
 * The constructor reads two override preferences once. It then wires observables from the
 * login-options and credentials wrappers into properties that update whenever those wrappers
 * change. Certificate and Identity work in both directions. Reading one maps the wrapper's raw
 * value to the matching entry in the wrapper's list. Writing one stores that entry's raw value
 * back on the wrapper, which then drives the read side again.
 */
using System.Linq;
using System.Reactive.Linq;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Helpers;
using ch.renrinix.mountainduck.windows.Interop;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    public class CredentialsViewModel : ReactiveObject
    {
        private readonly ObservableAsPropertyHelper<X509CertificateViewModel> certificateProperty;
        private readonly ObservableAsPropertyHelper<PrivateKeyViewModel> identityProperty;

        public CredentialsViewModel(CredentialsWrapper credentials, LoginOptionsWrapper loginOptions, Preferences preferences)
        {
            Credentials = credentials;
            LoginOptions = loginOptions;

            // Both preferences are read once here, so changing them later has no effect on this
            // instance.
            bool usernameOverride = preferences.getBoolean("bookmark.username.override");
            bool passwordOverride = preferences.getBoolean("bookmark.password.override");

            // User is true only when the login options allow a username and the override
            // preference is on. For example, User=true with the override off gives false.
            loginOptions.WhenAnyValue(x => x.User).Select(v => v && usernameOverride).ToPropertyEx(this, v => v.User);
            loginOptions.WhenAnyValue(x => x.Password).Select(v => v && passwordOverride).ToPropertyEx(this, v => v.Password);

            // Available is true as soon as any of these five flags is true, and it is recomputed
            // whenever one of them changes.
            new[] { this.WhenAnyValue(v => v.User), loginOptions.WhenAnyValue(v => v.Anonymous),
                    this.WhenAnyValue(v => v.Password), loginOptions.WhenAnyValue(v => v.PublicKey),
                    loginOptions.WhenAnyValue(v => v.Certificate) }
                .CombineLatest(x => x.Any(a => a)).ToPropertyEx(this, v => v.Available);

            // An anonymous login turns off the username field.
            Credentials.WhenAnyValue(x => x.Anonymous)
                .Select(v => !v).ToPropertyEx(this, v => v.IsUsernameEnabled);

            // SingleOrDefault yields null when no listed certificate has this value, and it throws
            // if more than one matches.
            certificateProperty = Credentials.WhenAnyValue(x => x.Certificate)
                .Select(v => Credentials.Certificates.SingleOrDefault(u => Equals(u.Value, v))).ToProperty(this, x => x.Certificate);

            identityProperty = Credentials.WhenAnyValue(x => x.Identity)
                .Select(v => Credentials.PrivateKeys.SingleOrDefault(u => Equals(u.Local, v))).ToProperty(this, x => x.Identity);
        }

        [ObservableAsProperty]
        public bool Available { get; }

        public X509CertificateViewModel Certificate
        {
            get { return certificateProperty.Value; }
            // Only the raw value is stored, and null clears it. The getter follows once the lookup
            // above matches the stored value against Credentials.Certificates.
            set { Credentials.Certificate = value?.Value; }
        }

        public CredentialsWrapper Credentials { get; }

        public PrivateKeyViewModel Identity
        {
            get { return identityProperty.Value; }
            // Stores the key's Local value, or null. The getter then updates through the lookup on
            // PrivateKeys by that value.
            set { Credentials.Identity = value?.Local; }
        }

        [ObservableAsProperty]
        public bool IsUsernameEnabled { get; }

        public LoginOptionsWrapper LoginOptions { get; }

        [ObservableAsProperty]
        public bool Password { get; }

        [ObservableAsProperty]
        public bool User { get; }
    }
}
