/*
 * Explorer context-menu commands that share a selected synced item, either as a download link or
 * as a file request. The generic base seals state and invocation. It enables the entry only for
 * one existing local item whose filesystem offers the Share feature and passes the subclass's
 * Supported check. When invoked, it gets the share provider service, gives it the parent window
 * and hands off to OnInvoke. Subclasses supply only the icon, title, service call and share type.
 */
using System;
using System.Collections.Generic;
using ch.renrinix.mountainduck.windows.i18n;
using Ch.Renrinix.Mountainduck.Windows.Services;
using ch.cyberduck.core;
using ch.cyberduck.core.features;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using winrt.shell.ExplorerCommands;
using IO = System.IO;

namespace Ch.Renrinix.Mountainduck.Windows.Shell.Commands;

public abstract class ShareCommand<T> : ExplorerCommand where T:ShareCommand<T>
{
    protected readonly Controller controller;

    protected ShareCommand(ExplorerCommand inherit, Controller controller) : base(inherit)
    {
        this.controller = controller;
    }

    public sealed override Flags Flags { get; } = Flags.None;

    public sealed override string Tooltip => string.Empty;

    public sealed override void Invoke()
    {
        // Only the first selected item is used; GetState enables the command only when exactly one
        // item is selected.
        var (filesystem, item) = SelectedItems[0];
        var service = ShareProviderServiceFactory.get(controller);
        ((WindowAwareService) service).withWindow(Parent);
        OnInvoke(service, filesystem, item.Path);
    }

    public sealed override IEnumerable<IExplorerCommand> SubCommands()
    {
        return base.SubCommands();
    }

    protected sealed override State GetState()
    {
        // Checks run in this order: missing filesystem, selection count, local existence, then the
        // Share feature and its support for this path.
        if (ItemLookup.ContainsKey(KEY_FSNOTFOUND)) return State.Disabled;

        if (SelectedItems.Count != 1) return State.Disabled;

        var (filesystem, item) = SelectedItems[0];
        if (!IO.Path.Exists(item.FullPath)) return State.Disabled;
        var urlProvider = filesystem.GetFeature<Share>();
        if (urlProvider is null) return State.Disabled;

        return Supported(urlProvider, item.Path)
            ? State.Enabled
            : State.Disabled;
    }

    protected abstract void OnInvoke(ShareProviderService service, Filesystem filesystem, Path path);
    protected abstract bool Supported(Share urlProvider, Path path);
}

public class DownloadShareCommand : ShareCommand<DownloadShareCommand>
{
    public DownloadShareCommand(Preferences preferences, ExplorerCommand inherit, Controller controller) : base(inherit, controller)
    {
        Icon = preferences.getProperty("nativity.contextmenu.icon.share.path");
    }

    public override string Icon { get; }

    public override string Title { get; } = MainStrings.Share;

    protected override void OnInvoke(ShareProviderService service, Filesystem filesystem, Path path)
    {
        service.download(controller, filesystem, path);
    }

    /// <summary>
    /// Enabled only where the provider supports download sharing for this path.
    /// </summary>
    protected override bool Supported(Share urlProvider, Path path) => urlProvider.isSupported(path, Share.Type.download);
}

public class UploadShareCommand : ShareCommand<UploadShareCommand>
{
    public UploadShareCommand(Preferences preferences, ExplorerCommand inherit, Controller controller) : base(inherit,
        controller)
    {
        Icon = preferences.getProperty("nativity.contextmenu.icon.requestfiles.path");
    }

    public override string Icon { get; }

    public override string Title { get; } = MainStrings.RequestFiles;

    protected override void OnInvoke(ShareProviderService service, Filesystem filesystem, Path path)
    {
        service.upload(controller, filesystem, path);
    }

    /// <summary>
    /// Enabled only where the provider supports upload requests for this path.
    /// </summary>
    protected override bool Supported(Share urlProvider, Path path) => urlProvider.isSupported(path, Share.Type.upload);
}
