/*
 * Lets the user view and set the storage class for all selected files. UpdateFeature loads the
 * available classes and the files' current classes under the worker lock, and a change to
 * StorageClass writes the new class to every file in the background.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info.S3 {
    using ch.cyberduck.core;
    using ch.cyberduck.core.features;
    using ch.renrinix.mountainduck.windows.Extensions;
    using ch.renrinix.mountainduck.windows.Interop;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    public class S3RedundancyViewModel : S3FeatureViewModel<Redundancy> {
        private string storageClass;

        public ObservableCollection<string> Classes { get; } = new ObservableCollection<string>();

        public string StorageClass {
            get => storageClass;
            set {
                // A null value means the files disagree, or nothing is picked, so it is never
                // written back.
                if (RaiseSetIfChanged(ref storageClass, value) && value != null)
                    Task.Run(() => {
                        foreach (var file in Controller.Files) Feature.setClass(file, value);
                    }).FireAndForget(App.Logger);
            }
        }

        public S3RedundancyViewModel(S3InfoViewModel settings) : base(settings) {
        }

        protected override void UpdateFeature() {
            Task.Run(async () => {
                using (AcquireWorkerLock()) {
                    var classes = JavaList<string>.Select(Feature.getClasses()).ToList();
                    var selected = Controller.Files.Select(Feature.getClass).Distinct().ToList();
                    // Classes may be bound to the UI, so it is refilled through the dispatcher
                    // rather than from this background thread.
                    await App.Dispatcher.InvokeAsync(() => {
                        Classes.Clear();
                        foreach (var c in classes) Classes.Add(c);
                    });
                    // Example: files in classes A and A give A; A and B give two distinct values,
                    // so null, and the selection shows as mixed. The field is set directly so no
                    // write follows.
                    storageClass = selected.Count == 1 ? selected[0] : null;
                    Notify(nameof(StorageClass));
                }
            }).FireAndForget(App.Logger);
        }
    }
}
