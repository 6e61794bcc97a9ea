/*
 * Builds the shell context menu for files on mounted filesystems. The constructor registers the
 * object as the menu callback. getContextMenuItems maps each selected local path to its remote
 * path with Resolve, but only when every path lies on the same mount. It always offers Info. For
 * one item that still exists locally, it also adds sharing, URL and vault entries, depending on
 * the mount's features and on preferences. Each entry wraps a lambda in Selection, which runs on
 * click. Resolve is also used by FileIconService to find the remote path behind an icon request.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using com.liferay.nativity.control;
using com.liferay.nativity.modules.contextmenu;
using com.liferay.nativity.modules.contextmenu.model;
using IO = System.IO;

namespace ch.renrinix.mountainduck.nativity
{
    /// <summary>
    /// The Explorer context menu entries on files of mounted filesystems.
    /// </summary>
    public class ContextMenuService : ContextMenuControlCallback
    {
        private readonly NativityControl control;
        private readonly Controller controller;

        public ContextMenuService(NativityControl control, Controller controller)
        {
            this.control = control;
            this.controller = controller;
            ContextMenuControlUtil.getContextMenuControl(control, this);
        }

        public java.util.List getContextMenuItems(string[] paths)
        {
            var items = new java.util.ArrayList();
            // An empty selection, or a first path on no mount, gives an empty menu.
            var fs = paths.Length == 0 ? null : FilesystemMountRegistry.get().lookup(paths[0]);
            if (fs == null)
            {
                return items;
            }
            var selected = new java.util.ArrayList();
            foreach (var local in paths)
            {
                // If any selected path is on a different mount, or on none, no items are returned
                // at all rather than a partial menu.
                if (FilesystemMountRegistry.get().lookup(local) != fs)
                {
                    return new java.util.ArrayList();
                }
                selected.add(Resolve(fs, local));
            }
            // Info is offered for any selection size. WithAttributes runs only inside the lambda,
            // so building the menu makes no attribute lookups.
            items.add(Item("Info", "Localizable", "info", () => InfoServiceFactory.get().open(controller, fs, WithAttributes(fs, selected), null)));
            // The remaining entries need exactly one selected path that still exists locally.
            if (paths.Length != 1 || !IO.Path.Exists(paths[0]))
            {
                return items;
            }
            var file = (Path)selected.get(0);
            var share = fs.GetFeature<Share>();
            // share is null when the mount lacks the Share feature, which hides both share
            // entries.
            if (share != null && share.isSupported(file, Share.Type.download))
            {
                items.add(Item("Share", "Main", "share", () => ShareProviderServiceFactory.get(controller).download(controller, fs, file)));
            }
            if (share != null && share.isSupported(file, Share.Type.upload))
            {
                items.add(Item("Request Files", "Main", "requestfiles", () => ShareProviderServiceFactory.get(controller).upload(controller, fs, file)));
            }
            var urls = fs.GetFeature<UrlProvider>()?.toUrl(file);
            var url = urls?.find(DescriptiveUrl.Type.provider).getUrl();
            // An empty or null provider URL leaves out Copy URL. The captured url is what gets
            // copied on click.
            if (!string.IsNullOrEmpty(url))
            {
                items.add(Item("Copy URL", "Main", "url.copy", () => PasteboardServiceFactory.get().add(PasteboardService.Type.url, url)));
            }
            var web = urls?.find(DescriptiveUrl.Type.http).getUrl();
            if (!string.IsNullOrEmpty(web))
            {
                items.add(Item("Open in Web Browser", "Localizable", "url.open", () => BrowserLauncherFactory.get().open(web)));
            }
            if (PreferencesFactory.get().getBoolean("cryptomator.enable") && file.isDirectory())
            {
                // Refresh asks the control to redraw the selected paths when the vault callback
                // reports done.
                items.add(Item("Create Vault", "Cryptomator", "cryptomator", () => VaultServiceFactory.get().create(controller, fs, file, new Refresh(control, paths))));
            }
            return items;
        }

        internal static Path Resolve(Filesystem fs, string local)
        {
            // Example: mountpoint C:\M and local C:\M\docs\a.txt give "docs/a.txt". With workdir
            // "/home/u/", trimmed to "/home/u", the result is /home/u/docs/a.txt.
            var relative = IO.Path.GetRelativePath(fs.getMountpoint().getAbsolute(), local).Replace('\\', '/');
            var workdir = fs.getOperations().getWorkdir().getAbsolute().TrimEnd('/');
            // The type comes from the local disk, so a path that no longer exists is treated as a
            // file.
            var type = java.util.EnumSet.of(IO.Directory.Exists(local) ? AbstractPath.Type.directory : AbstractPath.Type.file);
            // The mountpoint itself yields ".", which maps to the workdir. A workdir of "/" trims
            // to empty and so becomes "/" again.
            return relative == "." ? new Path(workdir.Length == 0 ? "/" : workdir, type) : new Path(workdir + "/" + relative, type);
        }

        // The Info window shows the remote item: each path gets the attributes the mount's operations give for it online,
        // and keeps those it was given when that lookup fails (the item is gone or the server unreachable), so the window still opens.
        private static java.util.List WithAttributes(Filesystem fs, java.util.List selected)
        {
            var files = new java.util.ArrayList();
            foreach (Path file in selected)
            {
                try
                {
                    files.add(file.withAttributes(fs.getOperations().getattr(file, FilesystemCallbacks.Flags.online)));
                }
                catch (BackgroundException)
                {
                    files.add(file);
                }
            }
            return files;
        }

        private static ContextMenuItem Item(string title, string table, string icon, Action action)
        {
            // Falls back to the untranslated title when no locale is available.
            var item = new ContextMenuItem(LocaleFactory.get()?.localize(title, table) ?? title);
            // The icon key embeds the icon name, e.g. "nativity.contextmenu.icon.share.path".
            item.setIconPath(PreferencesFactory.get().getProperty($"nativity.contextmenu.icon.{icon}.path"));
            item.setContextMenuAction(new Selection(action));
            return item;
        }

        private sealed class Selection : ContextMenuAction
        {
            private readonly Action action;

            public Selection(Action action) => this.action = action;

            /// <summary>
            /// The paths passed on click are ignored; the action already captured its targets when
            /// the menu was built.
            /// </summary>
            public override void onSelection(string[] paths) => action();
        }

        private sealed class Refresh : Callback
        {
            private readonly NativityControl control;
            private readonly string[] paths;

            public Refresh(NativityControl control, string[] paths)
            {
                this.control = control;
                this.paths = paths;
            }

            public void done() => control.refreshFiles(paths);
        }
    }
}
