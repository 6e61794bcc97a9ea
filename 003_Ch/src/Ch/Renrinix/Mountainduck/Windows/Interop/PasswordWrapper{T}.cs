/*
 * The password is read from and written to the credentials directly, so the wrapper holds no copy
 * of its own.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.windows.Interop;

/// <summary>
/// Bindable view of the password of core credentials.
/// </summary>
public abstract class PasswordWrapper<T> : INotifyPropertyChanged where T : PasswordWrapper<T>
{
    protected readonly Credentials credentials;

    protected PasswordWrapper(Credentials credentials)
    {
        this.credentials = credentials;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public string Password
    {
        get => credentials.getPassword();
        set
        {
            credentials.setPassword(value);
            // Raises PropertyChanged for Password on every set, even when the value is unchanged;
            // changes made to the credentials elsewhere are not announced.
            NotifyAuto();
        }
    }

    protected void Notify(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected void NotifyAuto([CallerMemberName] string propertyName = null) => Notify(propertyName);
}
