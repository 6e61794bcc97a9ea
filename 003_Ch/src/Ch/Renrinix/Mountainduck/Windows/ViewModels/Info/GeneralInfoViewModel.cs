/*
 * Fills the general section of the info panel for the current selection: name, path, kind,
 * checksum, dates, permissions, icon, web URL and size. When InfoController.Path is null the
 * selection spans several files, and most text fields show InfoController.MultipleFiles instead.
 * Selected and UpdateFiles both lead to Evaluate. Evaluate fills the fields on a pool thread while
 * holding InfoController.Lock(), calls LoadPermissions for the permission fields and icon, asks
 * SizeReader to update over all selected files, and ends with one NotifyAll. Size is the only
 * field built from a number, through the SizeRead setter.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info {
    using System;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Media;
    using ch.cyberduck.core;
    using ch.cyberduck.core.date;
    using ch.cyberduck.core.features;
    using ch.cyberduck.core.formatter;
    using ch.cyberduck.core.local;
    using ch.cyberduck.core.preferences;
    using ch.cyberduck.core.worker;
    using ch.renrinix.mountainduck.fs;
    using ch.renrinix.mountainduck.windows;
    using ch.renrinix.mountainduck.windows.Controller;
    using ch.renrinix.mountainduck.windows.Controls;
    using ch.renrinix.mountainduck.windows.i18n;
    using ch.renrinix.mountainduck.windows.Interop;
    using ch.renrinix.mountainduck.windows.Extensions;
    using ch.renrinix.mountainduck.windows.Interop.Callbacks;
    using ch.renrinix.mountainduck.windows.Services;

    public class GeneralInfoViewModel : NotifyBase {
        private ICommand selected;
        /// <summary>
        /// Raw byte count behind Size; it is written only through the SizeRead property, so Size
        /// stays in step with it.
        /// </summary>
        private long     sizeRead;

        public UserDateFormatter UserDateFormatter { get; } = UserDateFormatterFactory.get();

        protected FileDescriptor Descriptor { get; } = FileDescriptorFactory.get();

        public string AbsolutePath { get; protected set; }

        public string AliasBadge { get; private set; }

        public string Checksum { get; protected set; }

        public long CreationDate { get; protected set; }

        public string FileCreated { get; protected set; }

        public string FileOwner { get; protected set; }

        protected Filesystem Filesystem => InfoController.Filesystem;

        public string Group { get; protected set; }

        public string Kind { get; protected set; }

        public long ModificationDate { get; protected set; }

        public string Modified { get; protected set; }

        public string Name { get; protected set; }

        public ch.cyberduck.core.Path Path => InfoController.Path;

        public ImageSource PathIcon { get; private set; }

        public string Permissions { get; protected set; }

        public string PermissionsBadge { get; private set; }

        /// <summary>
        /// Created on first use and then reused, so bindings always get the same command instance.
        /// </summary>
        public ICommand Selected
            => selected ?? (selected = new Command(UpdateFiles));

        public string Size { get; protected set; }

        public SizeReader<GeneralInfoViewModel> SizeReader { get; private set; }

        public string WebURL { get; protected set; }

        public bool WebURLEnabled { get; protected set; }

        public string WebURLTooltip { get; protected set; }

        protected InfoController InfoController { get; }

        /// <summary>
        /// Only the number is stored. Each assignment reformats Size with the size formatter and
        /// notifies Size, so this setter is the single place the size text is refreshed.
        /// </summary>
        protected long SizeRead {
            get => sizeRead;
            set {
                sizeRead = value;
                Size     = SizeFormatterFactory.get().format(SizeRead, true);
                Notify(nameof(Size));
            }
        }

        public GeneralInfoViewModel(InfoController infoController) {
            InfoController = infoController;

            // SizeReader is given this view model and an expression naming SizeRead, the property
            // whose setter keeps Size in step. It is released in Dispose.
            SizeReader =
                new SizeReader<GeneralInfoViewModel>(InfoController, this, x => x.SizeRead);
        }

        public void LoadPermissions() {
            // Each field reads from the single Path. A null or whitespace owner or group shows
            // Unknown, as does a permission that is Permission.EMPTY.
            Permissions       = Path != null ? Path.attributes().getPermission() is var permission && permission != Permission.EMPTY ? permission.ToString() : LocalizableStrings.Unknown : InfoController.MultipleFiles;
            FileOwner         = Path != null ? string.IsNullOrWhiteSpace(Path.attributes().getOwner()) ? LocalizableStrings.Unknown : Path.attributes().getOwner() : InfoController.MultipleFiles;
            Group             = Path != null ? string.IsNullOrWhiteSpace(Path.attributes().getGroup()) ? LocalizableStrings.Unknown : Path.attributes().getGroup() : InfoController.MultipleFiles;
            
            // A file with no extension whose permission is executable gets the executable icon,
            // and other files get the icon for their name's extension. Directories get the folder
            // icon. Anything else, including a multi-file selection, gets the multiple-files icon.
            if (Path?.isFile() == true) {
                if (string.IsNullOrWhiteSpace(Path.getExtension()) && Path.attributes().getPermission()?.isExecutable() == true) {
                    PathIcon = ch.renrinix.mountainduck.windows.Interop.PathInterop.GetExecutableImageSource();
                } else {
                    PathIcon = ch.renrinix.mountainduck.windows.Interop.PathInterop.GetImageSourceFromExtension(Path.getName(), false);
                }
            } else if (Path?.isDirectory() == true) {
                PathIcon = ch.renrinix.mountainduck.windows.Interop.PathInterop.GetFolderImageSource();
            } else {
                PathIcon = ch.renrinix.mountainduck.windows.Interop.PathInterop.GetMultipleImageSource();
            }

            // Any lookup that yields no image falls back to the not-found icon, so PathIcon is not
            // left null.
            if(PathIcon == null) {
                PathIcon = ch.renrinix.mountainduck.windows.Interop.PathInterop.GetNotFoundImageSource();
            }

            // An empty string leaves the alias badge off for regular paths and for multi-file
            // selections.
            AliasBadge = Path?.isSymbolicLink() == true ? "Resources/images/aliasbadge.tiff" : string.Empty;
        }

        public void UpdateFiles() {
            Evaluate();
        }


        /// <summary>
        /// Releases the size reader and clears the reference. Evaluate checks SizeReader for null,
        /// so an evaluation that finishes after disposal skips the size update.
        /// </summary>
        protected override void Dispose(bool disposing) {
            SizeReader?.Dispose();
            SizeReader=null;
        }

        private void Evaluate() {
            // Properties are assigned without individual notifications, and the NotifyAll at the
            // end refreshes every binding at once.
            Task.Run(delegate {
                // Holding the controller lock keeps Path and Files from changing while the fields
                // are read.
                using (InfoController.Lock()) {
                    Name               = Path?.getName() ?? InfoController.MultipleFiles;
                    AbsolutePath       = Path?.getAbsolute() ?? InfoController.MultipleFiles;
                    Kind               = Path != null ? Descriptor.getKind(Path) : InfoController.MultipleFiles;
                    Checksum           = Path != null ? Path.attributes()?.getChecksum()?.hash ?? LocalizableStrings.Unknown : InfoController.MultipleFiles;
                    // -1 stands for no date. With a Path whose attributes report -1, the text
                    // becomes Unknown. With no Path, the check on Path comes first and shows the
                    // multiple-files text.
                    CreationDate       = Path?.attributes().getCreationDate() ?? -1;
                    FileCreated        = Path != null ? (CreationDate != -1 ? UserDateFormatter.getLongFormat(CreationDate, true) : LocalizableStrings.Unknown) : InfoController.MultipleFiles;
                    ModificationDate   = Path?.attributes().getModificationDate() ?? -1;
                    Modified           = Path != null ? (ModificationDate != -1 ? UserDateFormatter.getLongFormat(ModificationDate, true) : LocalizableStrings.Unknown) : InfoController.MultipleFiles;
                    LoadPermissions();
                    // Only the http URL is looked up. With no Path, url stays null and the
                    // multiple-files text is shown. DescriptiveUrl.EMPTY means this Path has no
                    // web URL, so it shows as Unknown with the link disabled.
                    var url = Path != null ? InfoController.UrlProvider.toUrl(Path).find(DescriptiveUrl.Type.http) : null;
                    if (url != null) {
                        if (url != DescriptiveUrl.EMPTY) {
                            WebURL        = url.getUrl();
                            WebURLEnabled = true;
                            WebURLTooltip = LocalizableStrings.OpenInWebBrowser;
                        }
                        else {
                            WebURL        = LocalizableStrings.Unknown;
                            WebURLEnabled = false;
                            WebURLTooltip = string.Empty;
                        }
                    }
                    else {
                        WebURL        = InfoController.MultipleFiles;
                        WebURLEnabled = false;
                        WebURLTooltip = string.Empty;
                    }
                }

                // Size reading starts after the lock is released and covers every selected file,
                // so it also gives a total for multi-file selections.
                SizeReader?.Update(InfoController.Files);
                NotifyAll();
            });
        }
    }
}
