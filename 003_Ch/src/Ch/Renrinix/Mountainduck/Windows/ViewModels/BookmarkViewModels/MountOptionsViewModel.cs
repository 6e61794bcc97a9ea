/*
 * Exposes a bookmark's mount settings (drive letter, read-only flag and connect mode) for binding,
 * each mirrored from the host bridge through a reactive property helper. Getters return the
 * helper's last value, while setters write straight to the host, so a change reaches the getter
 * only after the host raises its own change notification. Which settings are editable comes from
 * preferences read once in the constructor. The drive and sync option lists are also built once
 * there and never change.
 */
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

        public MountOptionsViewModel(BackedHostBridge host, Preferences preferences)
        {
            this.host = host;
            DriveLetterConfigurable = preferences.getBoolean("bookmark.volume.configurable");
            MountOptionsConfigurable = preferences.getBoolean("bookmark.mountoptions.configurable");
            // Collects the uppercased first character of every drive root present at construction,
            // so a drive mounted later is not reflected in the list.
            var used = new System.Collections.Generic.HashSet<char>(System.Linq.Enumerable.Select(System.IO.DriveInfo.GetDrives(), d => char.ToUpperInvariant(d.Name[0])));
            // Entry 0 uses the null character as its letter and carries the localized default
            // label; the Drive getter falls back to it.
            var drives = new ObservableCollection<DriveViewModel> { new DriveViewModel('\0', true, i18n.LocalizableStrings.Default) };
            // Letters A to C are never offered. With drives C and E present, D is built with true
            // and E with false as its second argument.
            for (var letter = 'D'; letter <= 'Z'; letter++)
            {
                drives.Add(new DriveViewModel(letter, !used.Contains(letter), null));
            }
            driveLetters = new ReadOnlyObservableCollection<DriveViewModel>(drives);
            syncOptionList = new ReadOnlyObservableCollection<SyncOptionViewModel>(new ObservableCollection<SyncOptionViewModel>
            {
                new SyncOptionViewModel(ConnectMode.online, i18n.Strings.Localize("Online")),
                new SyncOptionViewModel(ConnectMode.integrated, i18n.Strings.Localize("Integrated")),
                new SyncOptionViewModel(ConnectMode.selective, i18n.Strings.Localize("Smart Synchronization"))
            });
            driveProperty = host.WhenAnyValue(v => v.Volume)
                .Select(v => System.Linq.Enumerable.FirstOrDefault(driveLetters, d => Equals(d.Local, v)) ?? driveLetters[0])
                .ToProperty(this, v => v.Drive);
            readonlyProperty = host.WhenAnyValue(v => v.Readonly).ToProperty(this, v => v.ReadOnly);
            syncModeProperty = host.WhenAnyValue(v => v.ConnectMode)
                .Select(m => System.Linq.Enumerable.FirstOrDefault(syncOptionList, o => Equals(o.Mode, m)))
                .ToProperty(this, v => v.SyncMode);
            // Computed once from values that never change; with three options this equals
            // MountOptionsConfigurable.
            syncAvailableProperty = Observable.Return(MountOptionsConfigurable && syncOptionList.Count > 1).ToProperty(this, v => v.SyncAvailable);
            availableProperty = Observable.Return(DriveLetterConfigurable || MountOptionsConfigurable).ToProperty(this, v => v.Available);
        }

        public bool Available => availableProperty.Value;

        public DriveViewModel Drive
        {
            get => driveProperty.Value;
            // Value must not be null, because its Local is read without a check.
            set => host.Volume = value.Local;
        }

        public bool DriveLetterConfigurable { get; }
        public ReadOnlyObservableCollection<DriveViewModel> DriveLetters => driveLetters;

        public bool MountOptionsConfigurable { get; }

        public bool ReadOnly
        {
            get => readonlyProperty.Value;
            set => host.Readonly = value;
        }

        public bool SyncAvailable => syncAvailableProperty.Value;

        public SyncOptionViewModel SyncMode
        {
            get => syncModeProperty.Value;
            // A null selection is passed on to the host as a null connect mode.
            set => host.ConnectMode = value?.Mode;
        }

        public ReadOnlyObservableCollection<SyncOptionViewModel> SyncOptions => syncOptionList;
    }
}
