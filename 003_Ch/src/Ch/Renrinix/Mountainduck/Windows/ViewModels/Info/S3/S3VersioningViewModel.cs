/*
 * Shows and toggles versioning on the selected container. A change is written by a background
 * task; UpdateFeature reads the current state under the worker lock and notifies.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info.S3 {
    using ch.cyberduck.core.features;
    using ch.renrinix.mountainduck.windows.Extensions;
    using System.Threading.Tasks;

    public class S3VersioningViewModel : S3FeatureViewModel<Versioning> {
        private bool value;

        public override bool Enabled => Container != null && base.Enabled;

        public bool VersioningEnabled {
            get => value;
            set {
                // A write starts only when the value really changes.
                if (RaiseSetIfChanged(ref this.value, value))
                    Task.Run(() => Feature.setVersioning(Container, value)).FireAndForget(App.Logger);
            }
        }

        public S3VersioningViewModel(S3InfoViewModel settings) : base(settings) {
        }

        protected override void UpdateFeature() {
            Task.Run(() => {
                using (AcquireWorkerLock()) {
                    // Sets the field directly, so loading the server state does not trigger
                    // setVersioning.
                    value = Feature.getVersioning(Container);
                    Notify(nameof(VersioningEnabled));
                }
            }).FireAndForget(App.Logger);
        }
    }
}
