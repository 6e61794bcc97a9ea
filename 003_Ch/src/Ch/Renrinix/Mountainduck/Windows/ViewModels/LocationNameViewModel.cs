/*
 * Builds a display label for a location name, adding its identifier when that differs from the
 * name's text.
 */
using System;
using ch.cyberduck.core.features;
using ch.renrinix.mountainduck.windows.Interop;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class LocationNameViewModel : SourceBridge<Location.Name>
    {
        public string DisplayName { get; }
        public LocationNameViewModel(Location.Name source) : base(source)
        {
            string identifier = source.getIdentifier(), defaultText = source.toString();

            // A name whose text differs from its identifier shows as "text – identifier". When the
            // two are equal, only the text is shown.
            if (!string.Equals(identifier, defaultText))
            {
                defaultText = $"{defaultText} – {identifier}"; // watch the dash, it's a unicode en-dash
            }

            DisplayName = defaultText;
        }
    }
}
