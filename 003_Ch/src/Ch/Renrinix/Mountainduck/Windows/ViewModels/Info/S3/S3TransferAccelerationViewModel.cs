/*
 * Shows and toggles transfer acceleration on the selected container. Writes go to a background
 * task, and UpdateFeature reads the current status under the worker lock.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info.S3 {
    using ch.cyberduck.core.features;
    using ch.renrinix.mountainduck.windows.Extensions;
    using System.Threading.Tasks;

    public class S3TransferAccelerationViewModel : S3FeatureViewModel<TransferAcceleration> {
        private bool value;

        /// <summary>
        /// Needs a container as well as the feature, because both calls take Container.
        /// </summary>
        public override bool Enabled => Container != null && base.Enabled;

        public bool AccelerationEnabled {
            get => value;
            set {
                if (RaiseSetIfChanged(ref this.value, value))
                    Task.Run(() => Feature.setStatus(Container, value)).FireAndForget(App.Logger);
            }
        }

        public S3TransferAccelerationViewModel(S3InfoViewModel settings) : base(settings) {
        }

        protected override void UpdateFeature() {
            Task.Run(() => {
                using (AcquireWorkerLock()) {
                    // Setting the field directly and then notifying updates the view without the
                    // setter calling setStatus again.
                    value = Feature.getStatus(Container);
                    Notify(nameof(AccelerationEnabled));
                }
            }).FireAndForget(App.Logger);
        }
    }
}
