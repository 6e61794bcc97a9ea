/*
 * Builds the default preference values and factory class bindings for the Windows app on top of
 * the shared settings-dictionary preferences. setDefaults takes the base defaults first, then
 * layers in filesystem defaults, application identity, update feeds, cache and filesystem
 * switches, context-menu icon names and branding. Only after branding does it derive absolute icon
 * paths from the current icon names, so branded names are honoured. It also probes the registry
 * for long path support and rewrites the temporary-folder pattern list with localized folder
 * names. setFactories binds each service key to a type name, and applicationLocales lets a
 * configured locale list replace the base one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Properties;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.windows.Controller.Preferences
{
    public class ApplicationPreferences : Ch.Cyberduck.Core.Preferences.SettingsDictionaryPreferences
    {
        /// <summary>
        /// Logger for the warnings raised while probing the registry and loading localized folder
        /// names.
        /// </summary>
        public org.apache.logging.log4j.Logger Log { get; } = LogManager.getLogger("ApplicationPreferences");


        protected override void setDefaults()
        {
            // Base defaults go in first, so each setDefault below can replace a base value for the
            // same key.
            base.setDefaults();

            // Reads the implementation version of the package that holds FilesystemDefaults,
            // through its Java class object, and stores it as application.hash.
            setDefault("application.hash",
                new ch.cyberduck.core.preferences.Preferences.Version(
                    ((java.lang.Class)typeof(ch.renrinix.mountainduck.preferences.FilesystemDefaults)).getPackage()).getImplementation());

            // Bulk filesystem defaults are applied before the app-specific keys below, so those
            // keys take effect where both define the same name.
            setDefaults(ch.renrinix.mountainduck.preferences.FilesystemDefaults.get());

            // Built from whatever update.feed default exists when this line runs; a value of
            // release gives log4j-release.xml.
            setDefault("logging.config", string.Format("log4j-{0}.xml", getDefault("update.feed")));

            // The running assembly's name and version supply the application identity keys.
            var assembly = App.CurrentAssembly;
            var assemblyName = assembly.GetName();
            setDefault("application.name", assemblyName.Name);
            // ToString(3) keeps major.minor.build: assembly version 4.15.2.1234 yields 4.15.2 here
            // and 1234 for application.revision.
            setDefault("application.version", assemblyName.Version.ToString(3));
            setDefault("application.revision", assemblyName.Version.Revision.ToString());
            setDefault("application.productuuid", Const.PRODUCT_UUID);
            // Boolean defaults are stored as text; both this format call and true.ToString()
            // produce True.
            setDefault("application.localization.enable", String.Format("{0}", true));
            setDefault("application.datafolder.name", "Cyberduck");
            // The feed name chosen here selects among the three feed keys below, whose suffixes
            // are release, beta and nightly.
            setDefault("update.feed", "release");
            setDefault("update.feed.release", "https://version-cdn.vendor.example/4/windows/changelog.rss");
            setDefault("update.feed.beta", "https://version-cdn.vendor.example/4/windows/beta/changelog.rss");
            setDefault("update.feed.nightly", "https://version-cdn.vendor.example/4/windows/snapshots/changelog.rss");

            setDefault("fs.readdir.cache.enable", true.ToString());
            // Directory listing cache lifetime in milliseconds; 5000 is five seconds.
            setDefault("fs.readdir.cache.expiry.ms", "5000");

            setDefault("bookmark.sort", "nickname");

            // Icons are looked up next to the executing assembly, and this folder anchors every
            // icon path below.
            var assemblyPath = Path.GetDirectoryName(assembly.Location);
            var iconPath = Path.Combine(assemblyPath, "application.ico");
            // The default icon path is fixed here and is not derived again after branding, unlike
            // the named icons further down.
            setDefault("nativity.contextmenu.icon.default.path", iconPath);
            // Only file names are set in this block; the matching .path keys are derived after
            // branding.
            setDefault("nativity.contextmenu.icon.bookmark.name", "bookmarks.ico");
            setDefault("nativity.contextmenu.icon.share.name", "site.ico");
            setDefault("nativity.contextmenu.icon.requestfiles.name", "site.ico");
            setDefault("nativity.contextmenu.icon.url.copy.name", "site.ico");
            setDefault("nativity.contextmenu.icon.url.open.name", "site.ico");
            setDefault("nativity.contextmenu.icon.cryptomator.name", "cryptomator.ico");
            setDefault("nativity.contextmenu.icon.info.name", "info.ico");
            setDefault("nativity.contextmenu.icon.customaction.name", "info.ico");
            setDefault("nativity.contextmenu.icon.online.name", "online.ico");
            setDefault("nativity.contextmenu.icon.sync.name", "sync.ico");
            setDefault("nativity.contextmenu.icon.reload.name", "application.ico");

            setDefault("fs.open.cache.enable", true.ToString());
            setDefault("fs.symlink.enable", false.ToString());

            setDefault("fs.sync.read.exist.check", false.ToString());
            setDefault("fs.sync.write.exist.check", false.ToString());

            setDefault("browser.hidden.regex", string.Empty);

            setDefault("mount.volume.icon.enable", true.ToString());

            // Menu bookmark icons default to the large size constant from HostMenuItem, stored as
            // text.
            setDefault("bookmark.menu.icon.size", Controls.HostMenuItem.LargeBookmarkSize.ToString());

            // Tray frames "app-<index>" in Images.resources: the animation walks 0..9, idle rests
            // on the first frame and pause shows the last.
            setDefault("app.icon.idle.index", "0");
            setDefault("app.icon.pause.index", "9");

            // Branding defaults come after the icon names, so they can override them, and before
            // the path derivation, so the paths use the final names.
            setDefaults(ch.renrinix.mountainduck.preferences.FilesystemDefaults.getBranding());

            // Each path joins the assembly folder with the icon name as read back through
            // getProperty, so a user setting or branding override is honoured; for example,
            // sync.ico becomes sync.ico inside the assembly folder.
            setDefault("nativity.contextmenu.icon.reload.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.reload.name")));
            setDefault("nativity.contextmenu.icon.bookmark.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.bookmark.name")));
            setDefault("nativity.contextmenu.icon.share.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.share.name")));
            setDefault("nativity.contextmenu.icon.requestfiles.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.requestfiles.name")));
            setDefault("nativity.contextmenu.icon.url.copy.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.url.copy.name")));
            setDefault("nativity.contextmenu.icon.url.open.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.url.open.name")));
            setDefault("nativity.contextmenu.icon.cryptomator.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.cryptomator.name")));
            setDefault("nativity.contextmenu.icon.info.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.info.name")));
            setDefault("nativity.contextmenu.icon.customaction.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.customaction.name")));
            setDefault("nativity.contextmenu.icon.online.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.online.name")));
            setDefault("nativity.contextmenu.icon.sync.path",
                Path.Combine(assemblyPath, getProperty("nativity.contextmenu.icon.sync.name")));

            // The sync cache lives in a Cache folder under the local support directory; both its
            // absolute path and its bookmark form are stored.
            var cache = ch.cyberduck.core.LocalFactory.get(
                ch.cyberduck.core.preferences.LocalSupportDirectoryFinderFactory.get().find(),
                "Cache");
            setDefault("fs.sync.cache.directory", cache.getAbsolute());
            setDefault("fs.sync.cache.directory.bookmark", cache.getBookmark());

            // Stored as True only when the registry flag reports long path support.
            setDefault("fs.sync.cache.longpaths.enabled", IsLongPathSupportEnabled().ToString());

            setDefault("fs.sync.timestamp.threshold.enable", false.ToString());

            // Folder monitoring is on only when the container name property equals the literal
            // shown; any other or missing value gives False.
            setDefault("bookmarks.folder.monitor", "Cyberduck".Equals(
                getProperty("application.container.name")).ToString());

            setDefault("application.language", base.GetDefaultLanguage());

            // A failure while localizing folder names is only logged, so the remaining defaults
            // stay in place and the pattern list keeps its previous value.
            try {
                SetNewFolderKnownStrings();
            } catch (Exception e) {
                Log.warn("Failure setting known folder name strings", e);
            }
        }

        /// <summary>
        /// Reads LongPathsEnabled under the FileSystem control key of the local machine hive. Only
        /// an int value of exactly 1 returns true; a missing key or value, a non-int value or any
        /// other number returns false, and a SecurityException raised while reading is logged and
        /// also gives false.
        /// </summary>
        private bool IsLongPathSupportEnabled()
        {
            using (var key =
                   Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\FileSystem")) {
                try {
                    if (key != null) {
                        return key.GetValue("LongPathsEnabled") switch {
                            int i => i == 1,
                            _ => false
                        };
                    }
                } catch (System.Security.SecurityException e) {
                    Log.warn("Unable to determine if long paths are supported", e);
                }

                return false;
            }
        }

        /// <summary>
        /// Rewrites the temporary-folder pattern list. An entry of the form
        /// windows-well-known-id:&lt;number&gt; is replaced by the string resource with that id,
        /// with each space escaped as backslash-space so the entry stays whole in the space-joined
        /// result; other entries pass through unchanged. For example, if resource 42 reads New
        /// folder, the entry windows-well-known-id:42 becomes New\ folder.
        /// </summary>
        private void SetNewFolderKnownStrings()
        {
            var paths = new Interop.JavaList<string>(getList("fs.folders.temporary.regexp"));
            var list = new List<string>(paths.Count);

            using (var loader = new Ch.Cyberduck.Core.I18n.StringLoader()) {
                foreach (var path in paths) {
                    // An entry needs both the prefix and a colon; one with the prefix but no colon
                    // is kept as is.
                    var idx = path.IndexOf(':');
                    if (path.StartsWith("windows-well-known-id") && idx != -1) {
                        // A non-numeric or out-of-range id throws here, outside the inner try,
                        // which aborts the whole rewrite and reaches the caller's catch.
                        var rid = uint.Parse(path.Substring(idx + 1));

                        try {
                            // If the resource cannot be loaded, the entry is logged and dropped
                            // from the list.
                            list.Add(loader.GetString(rid).Replace(" ", "\\ "));
                        } catch (Exception e) {
                            Log.warn(string.Format("Failure loading \"{0}\"", path), e);
                        }
                    } else {
                        list.Add(path);
                    }
                }
            }

            // Entries are rejoined with single spaces, replacing the value read at the top.
            setDefault("fs.folders.temporary.regexp", string.Join(" ", list));
        }


        /// <summary>
        /// Binds each factory key to the type to instantiate for it, as an assembly-qualified name
        /// so the type resolves across assemblies; base bindings are set first, and any key
        /// repeated here replaces them.
        /// </summary>
        protected override void setFactories()
        {
            base.setFactories();

            setDefault("factory.updater.class", typeof(Ch.Cyberduck.Core.Sparkle.WinSparklePeriodicUpdateChecker).AssemblyQualifiedName);
            setDefault("factory.alertcallback.class", typeof(Controller.AlertController).AssemblyQualifiedName);
            setDefault("factory.logincallback.class", typeof(Controller.PromptLoginController).AssemblyQualifiedName);
            setDefault("factory.passwordcallback.class", typeof(Controller.PromptPasswordController).AssemblyQualifiedName);
            setDefault("factory.hostkeycallback.class", typeof(Controller.HostKeyController).AssemblyQualifiedName);
            setDefault("factory.licensefactory.class",
                typeof(ch.renrinix.mountainduck.registration.MountainduckLicenseFactory).AssemblyQualifiedName);
            setDefault("factory.notification.class",
                typeof(ch.renrinix.mountainduck.windows.Services.ProxyNotificationService).AssemblyQualifiedName);
            setDefault("factory.notification.filter.class",
                typeof(ch.renrinix.mountainduck.service.SyncNotificationFilterService).AssemblyQualifiedName);
            setDefault("factory.temporaryfiles.class",
                typeof(ch.cyberduck.core.local.FlatTemporaryFileService).AssemblyQualifiedName);
            setDefault("factory.nativitycontrol.class",
                typeof(com.liferay.nativity.control.win.WindowsNativityControlImpl).AssemblyQualifiedName);
            setDefault("factory.pasteboardservice.class",
                typeof(ch.renrinix.mountainduck.windows.Services.ClipboardService).AssemblyQualifiedName);
            setDefault("factory.infoservice.class", typeof(ch.renrinix.mountainduck.windows.Services.ExplorerInfoService).AssemblyQualifiedName);
            setDefault("factory.vaultservice.class", typeof(ch.renrinix.mountainduck.windows.Services.VaultController).AssemblyQualifiedName);
            setDefault("factory.supportdirectoryfinder.class", typeof(Ch.Cyberduck.Core.Preferences.RoamingSupportDirectoryFinder).AssemblyQualifiedName);
            setDefault("factory.localsupportdirectoryfinder.class",
                typeof(Ch.Cyberduck.Core.Preferences.LocalSupportDirectoryFinder).AssemblyQualifiedName);
            setDefault("factory.applicationresourcesfinder.class",
                typeof(Ch.Cyberduck.Core.Preferences.AssemblyApplicationResourcesFinder).AssemblyQualifiedName);
            setDefault("factory.local.class", typeof(Ch.Cyberduck.Core.Local.SystemLocal).AssemblyQualifiedName);
            setDefault("factory.locale.class", typeof(ch.renrinix.mountainduck.windows.i18n.DictionaryLocale).AssemblyQualifiedName);
            setDefault("factory.dateformatter.class", typeof(ch.cyberduck.core.date.DefaultUserDateFormatter).AssemblyQualifiedName);
            setDefault("factory.passwordstore.class", typeof(Ch.Cyberduck.Core.PasswordStoreFacade).AssemblyQualifiedName);
            setDefault("factory.proxycredentialsstore.class",
                typeof(Ch.Cyberduck.Core.CredentialManagerProxyCredentialsStore).AssemblyQualifiedName);
            setDefault("factory.certificatestore.class",
                typeof(Ch.Cyberduck.Core.SystemCertificateStore).AssemblyQualifiedName);
            setDefault("factory.proxy.class", typeof(Ch.Cyberduck.Core.Proxy.SystemProxy).AssemblyQualifiedName);
            setDefault("factory.reachability.class",
                typeof(Ch.Cyberduck.Core.Diagnostics.TcpReachability).AssemblyQualifiedName);
            setDefault("factory.applicationfinder.class",
                typeof(Ch.Cyberduck.Core.Local.ShellApplicationFinder).AssemblyQualifiedName);
            setDefault("factory.applicationlauncher.class",
                typeof(Ch.Cyberduck.Core.Local.WindowsApplicationLauncher).AssemblyQualifiedName);
            setDefault("factory.browserlauncher.class",
                typeof(Ch.Cyberduck.Core.Local.DefaultBrowserLauncher).AssemblyQualifiedName);
            setDefault("factory.reveal.class", typeof(Ch.Cyberduck.Core.Local.ExplorerRevealService).AssemblyQualifiedName);
            setDefault("factory.trash.class", typeof(Ch.Cyberduck.Core.Local.RecycleLocalTrashFeature).AssemblyQualifiedName);
            // Symlinks are bound to the Null local symlink feature, alongside fs.symlink.enable
            // defaulting to False above.
            setDefault("factory.symlink.class", typeof(ch.cyberduck.core.local.NullLocalSymlinkFeature).AssemblyQualifiedName);
            setDefault("factory.terminalservice.class", typeof(Ch.Cyberduck.Core.SshTerminalService).AssemblyQualifiedName);
            setDefault("factory.editorfactory.class", typeof(Ch.Cyberduck.Core.Editor.SystemWatchEditorFactory).AssemblyQualifiedName);
            setDefault("factory.filedescriptor.class", typeof(Ch.Cyberduck.Core.Local.Win32FileDescriptor).AssemblyQualifiedName);
            setDefault("factory.schemehandler.class", typeof(Ch.Cyberduck.Core.Urlhandler.URLSchemeHandlerConfiguration).AssemblyQualifiedName);
            // These two keys name Java classes by a fully qualified class name string rather than
            // by a .NET type reference.
            setDefault("factory.vault.class", "ch.cyberduck.core.cryptomator.CryptoVault");
            setDefault("factory.securerandom.class",
                "ch.cyberduck.core.cryptomator.random.FastSecureRandomProvider");
            setDefault("factory.regionservice.class", typeof(Controller.RegionServiceController).AssemblyQualifiedName);
            setDefault("factory.volumeservice.class",
                typeof(Ch.Renrinix.Mountainduck.Fs.Cbfs.DiskLetterVolumeService).AssemblyQualifiedName);
            setDefault("factory.shareproviderservice.class", typeof(Controller.ShareProviderServiceController).AssemblyQualifiedName);
            setDefault("factory.metadatastorage.class",
                typeof(Ch.Renrinix.Mountainduck.Windows.Services.AlternateStreamMetadataStorage).AssemblyQualifiedName);
            setDefault("factory.volumeiconservice.class",
                typeof(Ch.Renrinix.Mountainduck.Fs.Cbfs.CBFSVolumeIconService).AssemblyQualifiedName);
            setDefault("factory.diskusageservice.class",
                typeof(ch.renrinix.mountainduck.windows.Services.DiskUsageService).AssemblyQualifiedName);
            setDefault("factory.threaddumpservice.class",
                typeof(ch.renrinix.mountainduck.windows.Services.MiniDumpThreadDumpService).AssemblyQualifiedName);
        }

        /// <summary>
        /// Override to ignore bundled Cyberduck locales
        /// </summary>
        /// <returns>List of i18n.Locales</returns>
        public override java.util.List applicationLocales()
        {
            // A non-empty locales.enabled list is returned as is; an empty one falls back to the
            // base locale list.
            var list = getList("locales.enabled");
            if (list.isEmpty()) {
                return base.applicationLocales();
            }
            return list;
        }
    }
}
