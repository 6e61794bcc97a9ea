/*
 * Base classes for the S3 panel sections. Each keeps its parent S3InfoViewModel, and the generic
 * one looks up TFeature from the session pool and runs UpdateFeature on refresh only when the
 * feature was found.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info.S3 {
    using ch.cyberduck.core;
    using ch.renrinix.mountainduck.windows.Extensions;

    public class S3FeatureViewModel : FeatureViewModel {
        public S3InfoViewModel Settings { get; }

        public S3FeatureViewModel(S3InfoViewModel settings) : base(settings.Controller) {
            Settings = settings;
        }
    }

    public class S3FeatureViewModel<TFeature> : S3FeatureViewModel {
        /// <summary>
        /// A null Feature means the session lacks it, and the section stays disabled.
        /// </summary>
        public virtual bool Enabled => Feature != null;

        public TFeature Feature { get; }

        public S3FeatureViewModel(S3InfoViewModel settings) : base(settings) {
            Feature = Session.getPool().Feature<TFeature>();
        }


        protected override void OnUpdateFiles() {
            if(Enabled) UpdateFeature();
        }

        protected virtual void UpdateFeature() { }
    }
}
