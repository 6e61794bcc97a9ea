/*
 * Presents a login's credentials for data binding: username, an anonymous switch derived from it,
 * a client certificate alias and a private key file, each read from and written back to the
 * wrapped Credentials. The constructor reads the user home and the anonymous and default login
 * names from preferences, and fills the private key and certificate choice lists, each starting
 * with a blank entry for none. Setters write through to the credentials and then raise change
 * notifications. The SelectPrivateKey command opens a file dialog and makes the chosen file the
 * identity, adding it to the key list if it is new.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ch.Cyberduck.Core;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.sftp.openssh;
using ch.renrinix.mountainduck.windows.Controls;
using ch.renrinix.mountainduck.windows.Helpers;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
namespace ch.renrinix.mountainduck.windows.Interop;

public class CredentialsWrapper : PasswordWrapper<CredentialsWrapper>
{
    private readonly string AnonymousUser;
    private readonly string DefaultUserName;
    private readonly IServiceProvider services;

    public CredentialsWrapper(Credentials credentials, Preferences preferences,
        OpenSSHPrivateKeyConfigurator privateKeyConfigurator, IServiceProvider services) : base(credentials)
    {
        this.services = services;

        LocalUserHome = preferences.getProperty("local.user.home");

        AnonymousUser = preferences.getProperty("connection.login.anon.name");
        DefaultUserName = preferences.getProperty("connection.login.name");

        // The list holds the blank entry, then the configurator's keys, then the current identity
        // if none of those equals it, so the current choice always has an entry to show.
        var userKeyModels = new List<PrivateKeyViewModel> { new() }; // First blank value for None
        userKeyModels.AddRange(JavaList<Local>.Select(privateKeyConfigurator.list()).Select(x => new PrivateKeyViewModel(x)));
        if (credentials.getIdentity() != null &&
            !userKeyModels.Any(u => Equals(u.Local, credentials.getIdentity())))
        {
            userKeyModels.Add(new PrivateKeyViewModel(credentials.getIdentity()));
        }

        PrivateKeys = new ObservableCollection<PrivateKeyViewModel>(userKeyModels);

        var list = new List<X509CertificateViewModel> { new() }; // First blank value for None
        list.AddRange(SystemCertificateStore.ListAliases().Select(x => new X509CertificateViewModel(x)));
        Certificates = list;

        SelectPrivateKey = new Command(OnSelectPrivateKey);
    }

    public bool Anonymous
    {
        // Anonymous is true only while the username equals the configured anonymous name.
        get => AnonymousUser.Equals(Username);
        // Clearing it restores the default login name, except when that name equals the anonymous
        // name: with both "anonymous", clearing sets "" so Anonymous reads false rather than
        // staying true.
        set => Username = value
            ? AnonymousUser
            : string.Equals(AnonymousUser, DefaultUserName) ? string.Empty : DefaultUserName;
    }

    public string Certificate
    {
        get => credentials.getCertificate();
        set
        {
            credentials.setCertificate(value);
            NotifyAuto();
        }
    }

    /// <summary>
    /// Client certificates
    /// </summary>
    public ICollection<X509CertificateViewModel> Certificates { get; }

    public Local Identity
    {
        get => credentials.getIdentity();
        set
        {
            credentials.setIdentity(value);
            NotifyAuto();
        }
    }

    public string LocalUserHome { get; }

    /// <summary>
    /// Private keys
    /// </summary>
    public ICollection<PrivateKeyViewModel> PrivateKeys { get; }

    public ICommand SelectPrivateKey { get; }

    public string Username
    {
        get => credentials.getUsername();
        set
        {
            credentials.setUsername(value);
            NotifyAuto();
            // Anonymous is computed from Username, so it needs its own notice when the username
            // changes.
            Notify(nameof(Anonymous));
        }
    }

    private void OnSelectPrivateKey()
    {
        string fileName;

        // The dialog service is resolved in a scope that is disposed once the file name has been
        // read.
        using (var scope = services.CreateScope())
        {
            var selectFileService = scope.ServiceProvider.GetRequiredService<ISelectFileService>();
            selectFileService.Title = CredentialsStrings.SelectThePrivateKeyInPEMOrPuttyFormat;
            selectFileService.Filter = "Private Key Files (*.pem;*.crt;*.ppk)|*.pem;*.crt;*.ppk|All Files (*.*)|*.*";
            // The dialog starts at the current key file if there is one, else in the user home.
            if (Identity != null)
            {
                selectFileService.FileName = Identity.getAbsolute();
            }
            else
            {
                selectFileService.InitialDirectory = LocalUserHome;
            }

            // A cancelled or closed dialog leaves the identity unchanged.
            if (selectFileService.ShowDialog() != true)
            {
                return;
            }

            fileName = selectFileService.FileName;
        }

        if (string.IsNullOrWhiteSpace(fileName))
        {
            return;
        }

        var local = LocalFactory.get(fileName);
        // An existing entry for the same file is reused, so choosing a listed key adds no
        // duplicate.
        var item = PrivateKeys.SingleOrDefault(v => Equals(v.Local, local));
        if (item != null)
        {
            Identity = item.Local;
        }
        else
        {
            // The new entry is added before Identity is set, so the selection can find it in the
            // list.
            PrivateKeys.Add(new PrivateKeyViewModel(local));
            Identity = local;
        }
    }
}
