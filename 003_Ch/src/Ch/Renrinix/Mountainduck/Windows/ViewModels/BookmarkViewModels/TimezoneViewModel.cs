/*
 * Lets the user choose a bookmark's time zone from the provider's list, offered only for protocols
 * that do not use UTC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services;
using Splat;

namespace ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels
{
    public class TimezoneViewModel : ReactiveObject
    {
        private readonly BackedHostBridge host;
        private readonly ObservableAsPropertyHelper<TimeZoneViewModel> timezoneProperty;

        [ObservableAsProperty]
        public bool Available { get; }

        public TimeZoneViewModel TimeZone
        {
            get => timezoneProperty.Value;
            // Value must not be null; its TimeZone is read without a check.
            set => host.TimeZone = value.TimeZone;
        }

        public IReadOnlyList<TimeZoneViewModel> Timezones { get; }

        public TimezoneViewModel(BackedHostBridge host,
            TimezoneProvider timezones)
        {
            this.host = host;

            Timezones = timezones.TimeZones;

            this.host.WhenAnyValue(v => v.Protocol)
                .Select(v => !v.isUTCTimezone())
                .ToPropertyEx(this, v => v.Available);
            host
                .WhenAnyValue(v => v.TimeZone)
                .Select(v => v == null
                    ? Timezones[0]
                    : Timezones.Single(a => Equals(a.TimeZone, v)))
                .ToProperty(this, v => v.TimeZone, out timezoneProperty, false);
        }
    }
}
