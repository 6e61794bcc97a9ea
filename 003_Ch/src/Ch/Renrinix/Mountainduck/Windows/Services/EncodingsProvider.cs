/*
 * Builds, once at construction, a read-only list of encoding names for selection: the localized
 * Default entry first, then every charset the default charset provider reports.
 */
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.i18n;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace ch.renrinix.mountainduck.windows.Services {
    public class EncodingsProvider {
        public ReadOnlyCollection<string> Encodings { get; }

        public EncodingsProvider() {
            List<string> encodings = new List<string> { LocalizableStrings.Default };
            encodings.AddRange(new DefaultCharsetProvider().availableCharsets());
            Encodings = encodings.AsReadOnly();
        }
    }
}
