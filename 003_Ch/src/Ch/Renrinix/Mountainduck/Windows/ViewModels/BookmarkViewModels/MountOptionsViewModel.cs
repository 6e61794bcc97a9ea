using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services;
using Ch.Renrinix.Mountainduck.Fs;
using DynamicData;
using DynamicData.Binding;
using java.util;
using ReactiveUI;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    /// <summary>
    /// Exposes drive letter, sync mode and read-only options for the connection; setters write to
    /// the stored connection and getters read back from it.
    /// </summary>
    public class MountOptionsViewModel : ReactiveObject
    {
        private readonly ObservableAsPropertyHelper<bool> availableProperty;
        private readonly ReadOnlyObservableCollection<DriveViewModel> driveLetters;
        private readonly ObservableAsPropertyHelper<DriveViewModel> driveProperty;
        private readonly BackedHostBridge host;
        private readonly ObservableAsPropertyHelper<bool> readonlyProperty;
        private readonly ObservableAsPropertyHelper<bool> syncAvailableProperty;
        private readonly ObservableAsPropertyHelper<SyncOptionViewModel> syncModeProperty;
        private readonly ReadOnlyObservableCollection<SyncOptionViewModel> syncOptionList;
        private readonly IDisposable syncOptionSubscription;

        public bool Available => availableProperty.Value;

        /// <summary>
        /// Reads the drive derived from the connection; writing stores only the drive's Local
        /// value, so a null drive throws.
        /// </summary>
        public DriveViewModel Drive
        {
            get => driveProperty.Value;
            set => host.Volume = value.Local;
        }

        public bool DriveLetterConfigurable { get; }
        public ReadOnlyObservableCollection<DriveViewModel> DriveLetters => driveLetters;

        public bool MountOptionsConfigurable { get; }

        /// <summary>
        /// Writes go straight to the connection; the getter reports the value once the connection
        /// changes.
        /// </summary>
        public bool ReadOnly
        {
            get => readonlyProperty.Value;
            set => host.Readonly = value;
        }

        public bool SyncAvailable => syncAvailableProperty.Value;

        /// <summary>
        /// A null option clears the stored connect mode instead of throwing.
        /// </summary>
        public SyncOptionViewModel SyncMode
        {
            get => syncModeProperty.Value;
            set => host.ConnectMode = value?.Mode;
        }

        public ReadOnlyObservableCollection<SyncOptionViewModel> SyncOptions => syncOptionList;
    }
}
