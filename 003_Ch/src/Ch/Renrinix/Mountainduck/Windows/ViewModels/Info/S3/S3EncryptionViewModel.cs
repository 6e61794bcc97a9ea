/*
 * Shows and sets the server-side encryption algorithm of the selected S3 files. UpdateFeature
 * fills Algorithms with the keys the feature offers for each file's container, plus each file's
 * current algorithm if it is not among them. It then sets the selection to the algorithm the files
 * share, or to null when they differ. Choosing a different, non-null algorithm runs
 * WriteEncryptionWorker on all selected files and then UpdateFeature again.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info.S3 {
    using ch.cyberduck.core;
    using ch.cyberduck.core.features;
    using ch.cyberduck.core.worker;
    using ch.renrinix.mountainduck.windows.Interop;
    using ch.renrinix.mountainduck.windows.Interop.Callbacks;
    using ch.renrinix.mountainduck.windows.Extensions;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using i18n;

    public class S3EncryptionViewModel : S3FeatureViewModel<Encryption> {
        private Encryption.Algorithm selectedAlgorithm;

        public Encryption.Algorithm SelectedAlgorithm {
            get => selectedAlgorithm;
            // Only a changed, non-null choice writes, and the write is followed by a fresh read;
            // UpdateFeature sets the field, so showing the read values writes nothing.
            set {
                if (RaiseSetIfChanged(ref selectedAlgorithm, value) && value != null)
                    RunWorkerAsync(new WriteEncryptionWorker(Controller.Files.Source, value,
                                       new DialogRecursiveCallback(Controller.Window), new ch.cyberduck.core.DisabledProgressListener()),
                                   UpdateFeature).FireAndForget(App.Logger);
            }
        }

        public ObservableCollection<KeyValuePair<Encryption.Algorithm, string>> Algorithms { get; }
            = new ObservableCollection<KeyValuePair<Encryption.Algorithm, string>>();

        public S3EncryptionViewModel(S3InfoViewModel settings) : base(settings) {
        }

        protected override void UpdateFeature() {
            // Runs on a pool thread under the controller lock and the worker lock. Each change to
            // Algorithms is sent to the dispatcher because the collection is bound to the UI.
            Task.Run(async delegate {
                using (Controller.Lock()) {
                    using (AcquireWorkerLock()) {
                        await App.Dispatcher.InvokeAsync(Algorithms.Clear);
                        var algorithms = new List<Encryption.Algorithm>();
                        foreach (var path in Controller.Files) {
                            var algorithm = Feature.getEncryption(path);
                            algorithms.Add(algorithm);
                            // The keys offered for each path's container, wrapped so Contains can
                            // be used on them.
                            var keys = new JavaSet<Encryption.Algorithm>(Feature.getKeys(App.GetInstance<PathContainerService>().getContainer(path), App.GetInstance<LoginCallback>()));
                            if (!keys.Contains(algorithm)) {
                                await App.Dispatcher.InvokeAsync(delegate {
                                    Algorithms.Add(new KeyValuePair<Encryption.Algorithm, string>(algorithm,
                                                                                                  S3Strings.Localize(algorithm.getDescription())));
                                });
                            }

                            foreach (var key in keys) {
                                var kvp= new KeyValuePair<Encryption.Algorithm, string>(key, S3Strings.Localize(key.getDescription()));
                                // Pairs compare by algorithm and localized text, so a key already
                                // listed for an earlier file is not added again.
                                if (!Algorithms.Contains(kvp)) { 
                                    await App.Dispatcher.InvokeAsync(delegate {
                                        Algorithms.Add(kvp);
                                    });
                                }

                            }
                        }

                        // Distinct collapses equal algorithms. A single survivor is returned as
                        // is, while two or more compare unequal and fold to null. For example,
                        // algorithm A on every file gives A, while A on one file and B on another
                        // gives null, meaning no common selection.
                        selectedAlgorithm = algorithms.Distinct().Aggregate((l, r) => Equals(l, r) ? l : (Encryption.Algorithm) null);
                        Notify(nameof(SelectedAlgorithm));
                    }
                }
            }).FireAndForget(App.Logger);
        }
    }
}
