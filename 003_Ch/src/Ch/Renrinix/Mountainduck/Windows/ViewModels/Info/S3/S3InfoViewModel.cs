/*
 * Drives the S3 section of the info panel. It creates one child view model per S3 feature, and on
 * each refresh asks every child to update before reading the bucket location of the selected
 * container. The Location setter keeps BucketLocation in step with Location.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info.S3 {
    using ch.cyberduck.core;
    using ch.cyberduck.core.features;
    using ch.renrinix.mountainduck.windows.Controller;
    using ch.renrinix.mountainduck.windows.Controls;
    using ch.renrinix.mountainduck.windows.Extensions;
    using ch.renrinix.mountainduck.windows.i18n;
    using System.Windows.Input;

    public class S3InfoViewModel : FeatureViewModel {
        private string bucketLocation;
        private Location.Name location;
        private ICommand selected;


        public string BucketLocation {
            get => bucketLocation;
            set => RaiseSetIfChanged(ref bucketLocation, value);
        }

        public S3EncryptionViewModel Encryption { get; }

        public S3LifecycleViewModel Lifecycle { get; set; }

        public S3TransferAccelerationViewModel TransferAcceleration { get; set; }

        public Location.Name Location {
            get => location;
            set {
                location       = value;
                // A null location shows Unknown, including when the session has no Location
                // feature.
                BucketLocation = value?.ToString() ?? LocalizableStrings.Unknown;
                Notify();
            }
        }

        public Location LocationFeature { get; private set; }

        public S3LoggingViewModel Logging { get; }

        public S3RedundancyViewModel Redundancy { get; }

        public ICommand Selected
            => selected ?? (selected = new Command(UpdateFiles));

        public UrlProvider UrlProviderFeature { get; }

        public S3VersioningViewModel Versioning { get; }

        /// <summary>
        /// The children are built after the base constructor has set the controller, which their
        /// own base constructors read.
        /// </summary>
        public S3InfoViewModel(InfoController infoController) : base(infoController) {
            Logging                = new S3LoggingViewModel(this);
            Lifecycle              = new S3LifecycleViewModel(this);
            Encryption             = new S3EncryptionViewModel(this);
            Redundancy             = new S3RedundancyViewModel(this);
            Versioning             = new S3VersioningViewModel(this);
            TransferAcceleration   = new S3TransferAccelerationViewModel(this);
            LocationFeature        = Session.getPool().Feature<Location>();
            UrlProviderFeature     = Session.getPool().Feature<UrlProvider>();
        }
        
        /// <summary>
        /// Every child is asked to refresh here, and each generic child runs its update only when
        /// its own Enabled is true.
        /// </summary>
        protected override void OnUpdateFiles() {
            Logging.UpdateFiles();
            Lifecycle.UpdateFiles();
            Encryption.UpdateFiles();
            Redundancy.UpdateFiles();
            Versioning.UpdateFiles();
            TransferAcceleration.UpdateFiles();

            // Order matters in the else branch. Setting Location to null first writes Unknown into
            // BucketLocation, and the next line overwrites it with the multiple-files text.
            if (Container != null) {
                Location       = LocationFeature?.getLocation(Container);
            } else {
                Location       = null;
                BucketLocation = InfoController.MultipleFiles;
            }
        }
    }
}
