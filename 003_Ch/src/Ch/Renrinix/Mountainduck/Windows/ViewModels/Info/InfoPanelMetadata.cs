/*
 * Edits the metadata headers of the selected files through a list of name/value rows bound to the
 * panel. MetadataViewModel keeps two views of the same headers: JavaMetadata, the map handed to
 * WriteMetadataWorker, and Metadata, the observable list the UI edits. OnUpdateFiles reads the map
 * with ReadMetadataWorker and rebuilds the list while updateLock is held, which makes
 * Metadata_CollectionChanged ignore those changes. Outside a read, adding or removing a row, or
 * editing one through MetadataEntry, updates the map and calls Write, which writes the whole map
 * to all selected files and then reads them again.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Info
{
    using ch.cyberduck.core;
    using ch.cyberduck.core.features;
    using ch.cyberduck.core.worker;
    using ch.renrinix.mountainduck.windows.Controller;
    using ch.renrinix.mountainduck.windows.Controls;
    using ch.renrinix.mountainduck.windows.Interop;
    using ch.renrinix.mountainduck.windows.Interop.Callbacks;
    using ch.renrinix.mountainduck.windows.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// One header row. Its setters keep the owning view model's JavaMetadata in step and write
    /// right away. The constructor sets the fields directly, so building an entry writes nothing.
    /// </summary>
    public class MetadataEntry : NotifyBase<MetadataEntry> {
        private string name;
        private string value;

        public string Name {
            get => name;
            set {
                // The old name is kept so the value can move from the old key to the new one. An
                // unchanged name returns before anything is written.
                var old = name;
                if (!RaiseSetIfChanged(ref name, value))
                    return;
                Metadata.JavaMetadata.Remove(old);
                Metadata.JavaMetadata.Add(value, Value);
                Metadata.Write();
            }
        }

        public string Value {
            get => this.value;
            set {
                if (!RaiseSetIfChanged(ref this.value, value))
                    return;
                // Stores the value under the entry's current Name, then writes the whole map.
                Metadata.JavaMetadata.Add(Name, value);
                Metadata.Write();
            }
        }

        protected MetadataViewModel Metadata { get; }

        public MetadataEntry(MetadataViewModel metadata, string name, string value) {
            Metadata   = metadata;
            this.name  = name;
            this.value = value;
        }
    }

    /// <summary>
    /// A preset header name and value, handed to AddMetadata as a menu item's CommandParameter.
    /// </summary>
    public class MetadataTemplate {
        public string Name { get; }
        public string Value { get; }

        public MetadataTemplate(string name, string value) {
            Name  = name;
            Value = value;
        }
    }

    public class MetadataViewModel : FeatureViewModel {
        private Command                                                      addCustomHeader;
        private Command<MetadataTemplate>                                    addMetadataCommand;
        private Command                                                      removeMetadataCommand;
        private ICommand                                                     selected;
        private MetadataEntry                                                selectedMetadataEntry;
        /// <summary>
        /// Held from the start of a read until its result is in the list. The collection handler
        /// checks IsHeld to skip changes made by this repopulation.
        /// </summary>
        private SpinLock                                                     updateLock = new SpinLock(false);

        public Command AddCustomHeader
            => addCustomHeader ?? (addCustomHeader = new Command(() => Metadata.Add(new MetadataEntry(this, "Meta", "Data"))));

        public Command<MetadataTemplate> AddMetadata
            => addMetadataCommand ?? (addMetadataCommand =
                new Command<MetadataTemplate>(x => Metadata.Add(new MetadataEntry(this, x.Name, x.Value))));

        public Headers Feature { get; }

        public JavaMap<string, string> JavaMetadata { get; }

        public ObservableCollection<MetadataEntry> Metadata { get; }

        public ObservableCollection<MenuItem> MetadataMenuItems { get; }

        public Command RemoveMetadata
            => removeMetadataCommand ?? (removeMetadataCommand = new Command(() => Metadata.Remove(SelectedMetadataEntry)));

        public ICommand Selected
            => selected ?? (selected = new Command(UpdateFiles));

        public MetadataEntry SelectedMetadataEntry {
            get => selectedMetadataEntry;
            set => RaiseSetIfChanged(ref selectedMetadataEntry, value);
        }

        public MetadataViewModel(InfoController controller, Headers feature) : base(controller) {
            Feature      = feature;
            // Starts with no source. OnUpdateFiles sets Source to the map the read returns.
            JavaMetadata = new JavaMap<string, string>(null);
            Metadata     = new ObservableCollection<MetadataEntry>();
            Metadata.CollectionChanged += this.Metadata_CollectionChanged;
            MetadataMenuItems = new ObservableCollection<MenuItem>
            {
                new MenuItem {
                    Header           = "Content-Disposition",
                    Command          = AddMetadata,
                    CommandParameter = new MetadataTemplate("Content-Disposition", "attachment")
                },
                new MenuItem {
                    Header           = "Cache-Control",
                    Command          = AddMetadata,
                    CommandParameter = new MetadataTemplate("Cache-Control", $"public,max-age={Preferences.getInteger("s3.cache.seconds")}")
                },
                new MenuItem {
                    Header           = "Expires",
                    Command          = AddMetadata,
                    CommandParameter = new MetadataTemplate("Expires", DateTime.UtcNow.AddSeconds(Preferences.getInteger("s3.cache.seconds")).ToString("r", CultureInfo.InvariantCulture))
                },
                new MenuItem {
                    Header           = "Pragma",
                    Command          = AddMetadata,
                    CommandParameter = new MetadataTemplate("Pragma", string.Empty)
                },
                new MenuItem {
                    Header           = "x-amz-website-redirect-location",
                    Command          = AddMetadata,
                    CommandParameter = new MetadataTemplate("x-amz-website-redirect-location", string.Empty)
                }
            };
        }

        public void Write() {
            var recursiveCallback = new DialogRecursiveCallback(Controller.Window);
            var progressListener = new DisabledProgressListener();
            // Writes the whole JavaMetadata map to all selected files with progress reporting
            // disabled. It then calls UpdateFiles, so the list shows what a fresh read returns.
            RunWorkerAsync(new WriteMetadataWorker(Controller.Files.Source, JavaMetadata.Source, recursiveCallback, progressListener), UpdateFiles).FireAndForget(App.Logger);
        }

        protected override void OnUpdateFiles() {
            bool lockTaken = false;
            // The lock is taken before the read starts and released in the completion callback, so
            // it spans the whole repopulation. The callback runs on a pool thread, so the lock does
            // not track its owner; it is not reentrant, so an overlapping update spins until the
            // earlier one exits.
            updateLock.Enter(ref lockTaken);
            var read = RunWorkerAsync<java.util.Map>(new ReadMetadataWorker(Controller.Files.Source), result => {
                // Clear and the Adds below fire CollectionChanged while the lock is held, so they
                // neither change JavaMetadata nor trigger a write.
                Metadata.Clear();
                JavaMetadata.Source = result;

                foreach (var entry in JavaMetadata) {
                    Metadata.Add(new MetadataEntry(this, entry.Key, entry.Value));
                }
                updateLock.Exit(true);
            });
            // A failed read releases the lock as well, so the next update does not spin forever.
            read.ContinueWith(_ => updateLock.Exit(true), TaskContinuationOptions.OnlyOnFaulted);
            read.FireAndForget(App.Logger);
        }

        private void Metadata_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (updateLock.IsHeld) return;
            // Only Add and Remove reach the map, and other actions such as Replace or Reset are
            // ignored. Each handled change writes the full map.
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (MetadataEntry entry in e.NewItems) {
                        JavaMetadata[entry.Name] = entry.Value;
                    }
                    Write();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (MetadataEntry oldEntry in e.OldItems) {
                        JavaMetadata.Remove(oldEntry.Name);
                    }
                    Write();
                    break;
            }
        }
    }
}
