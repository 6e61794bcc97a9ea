/*
 * Keeps a live, bindable catalogue of the protocols that the protocol factory knows about, and
 * registers the program as the system handler for their URL schemes. At startup, Register adds the
 * built-in protocols, loads the factory and runs LoadProtocols. That command replaces the contents
 * of a private source list. A filtered pipeline mirrors the list into Protocols, keys each
 * protocol to itself and wraps it in a ProtocolViewModel inside a cache. A second pipeline sorts
 * that cache into ViewModels. Each profile change reruns the command, so both lists follow the
 * factory.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.sftp;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.ViewModels;
using Ch.Cyberduck.Core.Refresh;
using Ch.Cyberduck.Core.Refresh.Services;
using DynamicData;
using DynamicData.Binding;
using DynamicData.Kernel;
using ch.renrinix.mountainduck.windows.Extensions;
using System;
using System.ComponentModel;
using System.Reactive;
using ch.cyberduck.core.local;
using ch.cyberduck.core.urlhandler;
using System.Linq;
using ReactiveUI;
using Ch.Cyberduck.Core;
using System.Reactive.Linq;
using System.Collections.Generic;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class ProtocolController : AppController, IProtocolsService
    {
        public ReactiveCommand<Unit, Unit> LoadProtocols { get; }
        public override org.apache.logging.log4j.Logger Log { get; } = org.apache.logging.log4j.LogManager.getLogger("ProtocolController");
        public BindingList<Protocol> Protocols { get; } = new BindingList<Protocol>();
        public BindingList<ProtocolViewModel> ViewModels { get; } = new BindingList<ProtocolViewModel>();

        private readonly ProtocolFactory protocolFactory;
        /// <summary>
        /// View-model cache keyed by the Protocol instance itself. It holds only protocols that are
        /// bundled or enabled, and Find reads from it.
        /// </summary>
        private readonly DynamicData.IObservableCache<ProtocolViewModel, Protocol> protocols;
        private Views.Descriptions.ProtocolGroupCollection protocolGroups;
        /// <summary>
        /// Resolved lazily from the application resource "Bundles". If the resource is missing or
        /// of another type, `as` yields null, nothing is cached, and the lookup repeats on the next
        /// access.
        /// </summary>
        public Views.Descriptions.ProtocolGroupCollection ProtocolGroups => protocolGroups ?? (protocolGroups = System.Windows.Application.Current.FindResource("Bundles") as Views.Descriptions.ProtocolGroupCollection);

        public ProtocolController(ProtocolFactory protocolFactory, ProfileListObserver profileObserver)
        {
            this.protocolFactory = protocolFactory;
            var protocolsList = new DynamicData.SourceList<Protocol>();
            // Kept as a command so that Register and the profile-change handler share the same
            // reload path.
            this.LoadProtocols = ReactiveCommand.Create(() =>
            {
                var protocols = protocolFactory.find();
                // Clear and AddRange run inside one Edit, so downstream bindings receive a single
                // change set instead of briefly seeing an empty list.
                protocolsList.Edit(a =>
                {
                    a.Clear();
                    a.AddRange(JavaList<Protocol>.Select(protocols));
                });
            });
            // Only protocols that are bundled or enabled pass the filter. Protocols therefore
            // never shows the others, and Find returns null for them.
            this.protocols = protocolsList.Connect(x => x.isBundled() || x.isEnabled())
                .Bind(Protocols, 25)
                .AddKey(x => x)
                .Transform(x => new ProtocolViewModel(x))
                .AsObservableCache();
            this.protocols
                .Connect()
                .Sort(SortExpressionComparer<ProtocolViewModel>.Ascending(x => $"{ProtocolGroups.Index(x.Protocol)}.{x.Description}"))
                .Bind(ViewModels)
                .Subscribe();
            profileObserver.ProfilesChanged += ProfileObserver_ProfilesChanged; 
        }

        /// <summary>
        /// Returns the cached view model for this protocol, or null when the cache has no entry for
        /// it, for example because the protocol is neither bundled nor enabled.
        /// </summary>
        public ProtocolViewModel Find(Protocol protocol)
        {
            return protocols.Lookup(protocol).ValueOrDefault();
        }

        public void Register()
        {
            // Register default protocols
            protocolFactory.register(
                new ch.cyberduck.core.ftp.FTPProtocol(), 
                new ch.cyberduck.core.ftp.FTPTLSProtocol(), 
                new ch.cyberduck.core.sftp.SFTPProtocol(),
                new ch.cyberduck.core.dav.DAVProtocol(),
                new ch.cyberduck.core.dav.DAVSSLProtocol(),
                new ch.cyberduck.core.openstack.SwiftProtocol(),
                new ch.cyberduck.core.s3.S3Protocol(),
                new ch.cyberduck.core.b2.B2Protocol(),
                new ch.cyberduck.core.googlestorage.GoogleStorageProtocol(),
                new ch.cyberduck.core.dropbox.DropboxProtocol(),
                new ch.cyberduck.core.azure.AzureProtocol(),
                new ch.cyberduck.core.irods.IRODSProtocol(),
                new ch.cyberduck.core.googledrive.DriveProtocol(),
                new ch.cyberduck.core.hubic.HubicProtocol(),
                new ch.cyberduck.core.onedrive.OneDriveProtocol(),
                new ch.cyberduck.core.onedrive.SharepointProtocol(),
                new ch.cyberduck.core.onedrive.SharepointSiteProtocol(),
                new ch.cyberduck.core.sds.SDSProtocol(),
                new ch.cyberduck.core.mellera.MelleraProtocol(),
                new ch.cyberduck.core.brick.BrickProtocol(),
                new ch.cyberduck.core.nextcloud.NextcloudProtocol(),
                new ch.cyberduck.core.owncloud.OwncloudProtocol(),
                new ch.cyberduck.core.nio.LocalProtocol(),
                new ch.cyberduck.core.ctera.CteraProtocol(),
                new ch.cyberduck.core.freenet.FreenetProtocol(),
                new ch.cyberduck.core.eue.EueProtocol(),
                new ch.cyberduck.core.box.BoxProtocol()
                );
            // Register must run before load, and load before the command, so that the list is
            // built from a fully populated factory. The Wait blocks the caller until the reload
            // has finished.
            protocolFactory.load();
            LoadProtocols.ExecuteIfPossible().Wait();
        }

        public void SetDefaultHandlers()
        {
            // The handler is bound to the running program's path, so registration follows wherever the
            // program is installed.
            Application application = new Application(Environment.ProcessPath, Preferences.getProperty("application.name"));
            SchemeHandler handler = SchemeHandlerFactory.get();
            // The OAuth redirect schemes start with the one from preferences. Each of the two
            // OAuth protocol types adds the scheme of its redirect URL, but only if the factory
            // has that type. A redirect URL that System.Uri cannot parse as absolute throws and
            // ends the method before any handler is set.
            List<string> oauth = new List<string> {Preferences.getProperty("oauth.handler.scheme")};
            var google = protocolFactory.forType(Protocol.Type.googlestorage);
            if (null != google)
            {
                oauth.Add(new System.Uri(google.getOAuthRedirectUrl()).Scheme);
            }
            var drive = protocolFactory.forType(Protocol.Type.googledrive);
            if (null != drive)
            {
                oauth.Add(new System.Uri(drive.getOAuthRedirectUrl()).Scheme);
            }
            handler.setDefaultHandler(application, oauth.ConvertToJavaList());
            // The built-in scheme names form the skip set. s3 is removed from it, so a protocol
            // that declares "s3" is registered individually like a custom scheme.
            Dictionary<string, Scheme> schemeMap = Scheme.values().ToDictionary(x => x.name());
            schemeMap.Remove(Scheme.s3.name());
            // Iterates Protocols, which is the filtered list, so schemes of protocols that are
            // neither bundled nor enabled are not registered.
            foreach (Protocol protocol in Protocols)
            {
                foreach (var s in protocol.getSchemes())
                {
                    if (!schemeMap.ContainsKey(s))
                    {
                        // The level check avoids building the message string when info logging is
                        // off.
                        if (Log.isInfoEnabled())
                        {
                            Log.info($"Register custom scheme {s}");
                        }
                        handler.setDefaultHandler(application, java.util.Arrays.asList(s));
                    }
                }
            }
        }

        private void ProfileObserver_ProfilesChanged(object sender, EventArgs e)
        {
            // The reload runs synchronously on the thread that raised the event.
            this.LoadProtocols.ExecuteIfPossible().Wait();
        }
    }
}
