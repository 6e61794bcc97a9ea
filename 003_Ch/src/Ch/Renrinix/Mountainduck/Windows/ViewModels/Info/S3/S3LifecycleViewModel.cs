/*
 * Shows and edits the lifecycle rules of the selected bucket: a transition rule and an expiration
 * rule, each an on/off switch with a whole-number value. UpdateFeature reads the container's
 * configuration, fills the backing fields directly and raises NotifyAll, so showing server state
 * never triggers a write. Turning a rule on or off, or changing the value of an enabled rule,
 * calls WriteFeature. WriteFeature sends both rules in one LifecycleConfiguration and then reads
 * them back through UpdateFeature.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info.S3 {
    using ch.cyberduck.core.lifecycle;
    using ch.cyberduck.core.worker;
    using ch.renrinix.mountainduck.windows.Extensions;
    using DynamicData;
    using ReactiveUI;
    using System.ComponentModel;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;

    public class S3LifecycleViewModel : S3FeatureViewModel<ch.cyberduck.core.features.Lifecycle> {
        private readonly IObservableCache<S3OptionViewModel, int>    expirationOptionCache;
        private readonly ObservableAsPropertyHelper<S3OptionViewModel>  selectedExpirationProperty;
        private readonly ObservableAsPropertyHelper<S3OptionViewModel>  selectedTransitionProperty;
        private readonly IObservableCache<S3OptionViewModel, int>    transitionOptionCache;
        private          bool                                        expirationEnabled;
        private          int                                         selectedExpirationValue;
        private          int                                         selectedTransitionValue;
        private          bool                                        transitionEnabled;

        public override bool Enabled {
            get {
                // With several files selected there is no single Path, so the section is disabled
                // even when the session offers the feature.
                if (Controller.Path == null) return false;
                return base.Enabled;
            }
        }

        public bool ExpirationEnabled {
            get => expirationEnabled;
            set {
                if (RaiseSetIfChanged(ref expirationEnabled, value))
                    WriteFeature();
            }
        }

        public BindingList<S3OptionViewModel> ExpirationOptions { get; }

        public S3OptionViewModel SelectedExpiration {
            get => selectedExpirationProperty.Value;
            set => SelectedExpirationValue = value.Value;
        }

        public S3OptionViewModel SelectedTransition {
            get => selectedTransitionProperty.Value;
            set => SelectedTransitionValue = value.Value;
        }

        public bool TransitionEnabled {
            get => transitionEnabled;
            set {
                if (RaiseSetIfChanged(ref transitionEnabled, value))
                    WriteFeature();
            }
        }

        public BindingList<S3OptionViewModel> TransitionOptions { get; }

        private int SelectedExpirationValue {
            get => selectedExpirationValue;
            set {
                // A new value for a disabled rule is only stored. It is sent the next time the
                // rule is switched on, because WriteFeature reads it then.
                if (RaiseSetIfChanged(ref selectedExpirationValue, value) && ExpirationEnabled)
                    WriteFeature();
            }
        }

        private int SelectedTransitionValue {
            get => selectedTransitionValue;
            set {
                if (RaiseSetIfChanged(ref selectedTransitionValue, value) && TransitionEnabled) {
                    WriteFeature();
                }
            }
        }

        public S3LifecycleViewModel(S3InfoViewModel settings) : base(settings) {
        }

        protected override void UpdateFeature() {
            // Runs on a pool thread while holding the controller lock and the worker lock, and
            // reads only the configuration of Container.
            Task.Run(() => {
                 using (Controller.Lock()) {
                    using (AcquireWorkerLock()) {
                        var config = Feature.getConfiguration(Container);
                        // Fields are set directly so the setters' WriteFeature calls are bypassed.
                        // When a rule is absent only its switch is cleared, and the last value
                        // stays for when the rule is turned back on.
                        var transition = config.getTransition();
                        if (transition != null) {
                            transitionEnabled = true;
                            selectedTransitionValue = transition.intValue();
                        }
                        else {
                            transitionEnabled = false;
                        }
                        var expiration = config.getExpiration();
                        if (expiration != null) {
                            expirationEnabled = true;
                            selectedExpirationValue = expiration.intValue();
                        }
                        else {
                            expirationEnabled = false;
                        }

                        NotifyAll();
                    }
                }
            }).FireAndForget(App.Logger);
        }

        private void WriteFeature() {
            // A disabled rule goes in as null. For example, transition on at 30 and expiration off
            // gives LifecycleConfiguration(30, null).
            var config = new LifecycleConfiguration(transitionEnabled ? java.lang.Integer.valueOf(SelectedTransitionValue) : null, expirationEnabled ? java.lang.Integer.valueOf(SelectedExpirationValue) : null);
            // The worker writes to all selected files, and UpdateFeature then rereads the
            // configuration so the switches show what was stored.
            RunWorkerAsync(new WriteLifecycleWorker(Controller.Files.Source, config), UpdateFeature).FireAndForget(App.Logger);
        }
    }
}
