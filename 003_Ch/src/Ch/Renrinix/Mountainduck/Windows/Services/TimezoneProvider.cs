/*
 * Builds the list of time zones to choose from once: a Default entry with no zone first, then
 * every system zone in system order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ch.renrinix.mountainduck.windows.i18n;

namespace ch.renrinix.mountainduck.windows.Services
{
    public class TimezoneProvider
    {
        public TimezoneProvider()
        {
            var zones = new List<TimeZoneViewModel> { new TimeZoneViewModel(null, LocalizableStrings.Default) };
            // Windows ids are converted to IANA ids where possible; when several zones map to one
            // id, only the first display name is kept.
            zones.AddRange(TimeZoneInfo.GetSystemTimeZones()
                .Select(z => TimeZoneInfo.TryConvertWindowsIdToIanaId(z.Id, out var iana) ? (iana, z.DisplayName) : (z.Id, z.DisplayName))
                .GroupBy(z => z.Item1).Select(g => g.First())
                .Select(z => new TimeZoneViewModel(java.util.TimeZone.getTimeZone(z.Item1), z.DisplayName)));
            TimeZones = zones;
        }

        public IReadOnlyList<TimeZoneViewModel> TimeZones { get; }
    }
}
