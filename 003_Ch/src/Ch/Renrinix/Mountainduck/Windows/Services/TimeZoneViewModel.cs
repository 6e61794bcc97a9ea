/*
 * Pairs a Java time zone with its display name; the Default entry carries a null zone.
 */
namespace ch.renrinix.mountainduck.windows.Services
{
    public class TimeZoneViewModel
    {
        public TimeZoneViewModel(java.util.TimeZone timeZone, string name)
        {
            TimeZone = timeZone;
            Name = name;
        }

        public java.util.TimeZone TimeZone { get; }

        public string Name { get; }
    }
}
