/*
 * Shows and toggles logging on the selected container. Writes go to a background task, and
 * UpdateFeature reads the state under the worker lock.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info.S3 {
    using ch.cyberduck.core.features;
    using ch.renrinix.mountainduck.windows.Extensions;
    using System.Threading.Tasks;

    public class S3LoggingViewModel : S3FeatureViewModel<Logging> {
        private bool value;

        /// <summary>
        /// With no container, the setter's call would pass null, so the view is disabled.
        /// </summary>
        public override bool Enabled => Container != null && base.Enabled;

        public bool LoggingEnabled {
            get => value;
            set {
                // Only a real change starts a write. The lambda captures the new value, not the
                // field.
                if (RaiseSetIfChanged(ref this.value, value))
                    Task.Run(() => Feature.setLogging(Container, value)).FireAndForget(App.Logger);
            }
        }

        public S3LoggingViewModel(S3InfoViewModel settings) : base(settings) {
        }

        protected override void UpdateFeature() {
            Task.Run(() => {
                using (AcquireWorkerLock()) {
                    // Writes the field rather than the property, so reading the server state does
                    // not send a write back.
                    value = Feature.getLogging(Container);
                    Notify(nameof(LoggingEnabled));
                }
            }).FireAndForget(App.Logger);
        }
    }
}
