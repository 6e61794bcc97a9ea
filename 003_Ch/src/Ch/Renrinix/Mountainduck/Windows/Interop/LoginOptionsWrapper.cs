/*
 * Exposes a LoginOptions source's flags and placeholders as read-only bindable properties, falling
 * back to false or an empty string while no source is set.
 */
using System.ComponentModel;
using ch.cyberduck.core;
namespace ch.renrinix.mountainduck.windows.Interop;

public class LoginOptionsWrapper : SourceBridge<LoginOptions>, INotifyPropertyChanged
{
    public LoginOptionsWrapper(LoginOptions source) : base(source)
    {
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public bool Anonymous => Source?.anonymous() ?? false;

    public bool Certificate => Source?.certificate() ?? false;

    public string Icon => Source?.icon() ?? string.Empty;

    public bool Keychain => Source?.keychain() ?? false;

    public bool Password => Source?.password() ?? false;

    public string PasswordPlaceholder => Source?.getPasswordPlaceholder() ?? string.Empty;

    public bool PublicKey => Source?.publickey() ?? false;

    public bool User => Source?.user() ?? false;

    public string UsernamePlaceholder => Source?.getUsernamePlaceholder() ?? string.Empty;

    /// <summary>
    /// A null property name tells bindings that every property changed, since any of them may
    /// differ on the new source.
    /// </summary>
    protected override void OnSourceChanged(LoginOptions value) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
}
