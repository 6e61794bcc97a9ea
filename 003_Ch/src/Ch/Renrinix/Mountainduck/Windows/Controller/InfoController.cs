/*
 * Holds the shared context of an info window for one or several selected files on a mounted
 * filesystem, with a URL provider for that filesystem's host. Its page view models are built from
 * this context, and Lock lets them run their work one at a time.
 */
using System;
using System.Threading;
using System.Windows;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.ViewModels.Info;
using ch.renrinix.mountainduck.windows.Services;
using Ch.Cyberduck.Core.Refresh.Services;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class InfoController
    {
        /// <summary>
        /// One-slot semaphore behind Lock: at most one holder at a time, and a second Lock call
        /// blocks its thread until the first holder disposes.
        /// </summary>
        private readonly SemaphoreSlim sync = new SemaphoreSlim(1, 1);
        private GeneralInfoViewModel general;
        private MetadataViewModel metadata;
        private ViewModels.Info.S3.S3InfoViewModel s3;
        private ViewModels.Info.CDN.CDNInfoViewModel cdn;

        public InfoController(ch.cyberduck.core.Controller controller, Window window, Filesystem filesystem, java.util.List files,
            InfoService.Reload reload, PathContainerService containerService, TaskDialogService dialogs, WpfIconProvider icons, ch.cyberduck.core.preferences.Preferences preferences)
        {
            Controller = controller;
            Window = window;
            Filesystem = filesystem;
            Files = new JavaList<Path>(files);
            Reload = reload;
            ContainerService = containerService;
            UrlProvider = new DefaultUrlProvider(filesystem.getHost());
        }

        public static string MultipleFiles => i18n.LocalizableStrings.Localize("Multiple files");

        public ch.cyberduck.core.Controller Controller { get; }

        public Window Window { get; }

        public Filesystem Filesystem { get; }

        public JavaList<Path> Files { get; }

        /// <summary>
        /// The single selected path, or null when none or several are selected; e.g. two selected
        /// files give null.
        /// </summary>
        public Path Path => Files.Count == 1 ? Files[0] : null;

        public InfoService.Reload Reload { get; }

        public UrlProvider UrlProvider { get; }

        public PathContainerService ContainerService { get; }

        /// <summary>
        /// Each page view model is created on first read and then reused; each one receives this
        /// controller.
        /// </summary>
        public GeneralInfoViewModel General => general ??= new GeneralInfoViewModel(this);

        public MetadataViewModel Metadata => metadata ??= new MetadataViewModel(this, Filesystem.getPool().Feature<Headers>());

        public ViewModels.Info.S3.S3InfoViewModel S3 => s3 ??= new ViewModels.Info.S3.S3InfoViewModel(this);

        public ViewModels.Info.CDN.CDNInfoViewModel CDN => cdn ??= new ViewModels.Info.CDN.CDNInfoViewModel(this);

        /// <summary>
        /// Blocks until the slot is free; dispose the returned object, typically with using, to
        /// release the slot.
        /// </summary>
        public IDisposable Lock()
        {
            sync.Wait();
            return System.Reactive.Disposables.Disposable.Create(() => sync.Release());
        }
    }
}
