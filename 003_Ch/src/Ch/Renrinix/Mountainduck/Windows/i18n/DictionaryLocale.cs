/*
 * Locale backed by .strings files in a folder under the app directory, named with the UI
 * language's two-letter code plus .lproj. Each table file is parsed on its first lookup and
 * cached, and a missing file or entry makes localize return the key unchanged. Non-matching lines
 * are skipped, and a repeated key keeps its last value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using ch.cyberduck.core.i18n;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class DictionaryLocale : Locale
    {
        /// <summary>
        /// Anchored at line start: a quoted key, '=', a quoted value and ';', each quoted part
        /// allowing backslash escapes; text after the ';' is ignored.
        /// </summary>
        private static readonly Regex Entry = new Regex("^\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*=\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*;");

        private readonly ConcurrentDictionary<string, IDictionary<string, string>> tables = new ConcurrentDictionary<string, IDictionary<string, string>>();
        private readonly string directory;

        public DictionaryLocale() : this(Path.Combine(AppContext.BaseDirectory, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".lproj"))
        {
        }

        public DictionaryLocale(string directory)
        {
            this.directory = directory;
        }

        public string localize(string key, string table)
        {
            return tables.GetOrAdd(table, Load).TryGetValue(key, out var value) ? value : key;
        }

        private IDictionary<string, string> Load(string table)
        {
            var result = new Dictionary<string, string>();
            var file = Path.Combine(directory, table + ".strings");
            if (!File.Exists(file)) return result;
            foreach (var line in File.ReadAllLines(file))
            {
                var match = Entry.Match(line);
                if (match.Success)
                {
                    result[Regex.Unescape(match.Groups[1].Value)] = Regex.Unescape(match.Groups[2].Value);
                }
            }
            return result;
        }
    }
}
