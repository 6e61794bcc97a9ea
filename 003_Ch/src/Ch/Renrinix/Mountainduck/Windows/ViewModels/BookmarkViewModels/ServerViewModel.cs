/*
 * Edits a bookmark's server hostname and port, mirroring both from the host bridge and enabling
 * each field according to what the host's protocol allows. A hostname entered as a URL is parsed
 * and spread across the host's protocol, hostname, port and default path and the shared
 * credentials' username, instead of being stored as typed.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Interop;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    public class ServerViewModel : ReactiveObject
    {
        private readonly CredentialsWrapper credentials;
        private readonly BackedHostBridge host;
        private readonly ObservableAsPropertyHelper<string> hostnameProperty;
        private readonly ObservableAsPropertyHelper<int> portProperty;

        /// <summary>
        /// Recomputed on each read from the two protocol-driven flags.
        /// </summary>
        public bool Available => IsHostEnabled || IsPortEnabled;

        public string Hostname
        {
            get => hostnameProperty.Value;
            set
            {
                // Writing back the value already on the host does nothing, so a binding echo does
                // not trigger another parse or host update.
                if (String.Equals(host.Hostname, value))
                {
                    return;
                }

                if (Scheme.isURL(value))
                {
                    Host parsed;
                    try
                    {
                        parsed = ch.cyberduck.core.HostParser.parse(value);
                    }
                    catch (global::ch.cyberduck.core.exception.HostParserException e)
                    {
                        // When the parser could still tell the protocol, that protocol is applied
                        // and the hostname cleared.
                        if (e.getProtocol().isPresent())
                        {
                            host.Protocol = (Protocol)e.getProtocol().get();
                            host.Hostname = string.Empty;
                        }
                        else
                        {
                            // Otherwise nothing on the host changes; raising the notification
                            // makes the view re-read the unchanged host name, discarding the
                            // unparsable text.
                            this.RaisePropertyChanged(nameof(Hostname));
                        }

                        return;
                    }

                    // Only after a successful parse are all five values copied, so a failed parse
                    // leaves port, path and username as they were.
                    host.Protocol = parsed.getProtocol();
                    host.Hostname = parsed.getHostname();
                    host.Port = parsed.getPort();
                    host.DefaultPath = parsed.getDefaultPath();
                    credentials.Username = parsed.getCredentials().getUsername();
                    return;
                }

                // Text that is not a URL is stored exactly as typed.
                host.Hostname = value;
            }
        }

        [ObservableAsProperty]
        public bool IsHostEnabled { get; }

        [ObservableAsProperty]
        public bool IsPortEnabled { get; }

        public int Port
        {
            get => portProperty.Value;
            set => host.Port = value;
        }

        public ServerViewModel(BackedHostBridge host, CredentialsWrapper credentials)
        {
            this.host = host;
            this.credentials = credentials;

            host.WhenAnyValue(v => v.Hostname)
                .ToProperty(this, v => v.Hostname, out hostnameProperty, false);
            host.WhenAnyValue(v => v.Port)
                .ToProperty(this, v => v.Port, out portProperty, false);

            var hostProtocol = host.WhenAnyValue(v => v.Protocol);

            hostProtocol
                .Select(v => v.isHostnameConfigurable())
                .ToPropertyEx(this, v => v.IsHostEnabled);

            hostProtocol
                .Select(v => v.isPortConfigurable())
                .ToPropertyEx(this, v => v.IsPortEnabled);

            this.WhenAnyValue(v => v.IsHostEnabled)
                .ToProperty(this, v => v.Available, initialValue: false);

            this.WhenAnyValue(v => v.IsPortEnabled)
                .ToProperty(this, v => v.Available, initialValue: false);
        }
    }
}
