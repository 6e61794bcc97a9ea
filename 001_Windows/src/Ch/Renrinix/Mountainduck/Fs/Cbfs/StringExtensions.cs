using System.Text.RegularExpressions;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Matches a file name against a DOS wildcard mask ("*" any run of characters, "?" one
        /// character), ignoring case as Windows does.
        /// </summary>
        public static bool Like(this string value, string mask)
        {
            var pattern = "^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(value, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
