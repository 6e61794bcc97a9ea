// File names matched by a list of regular expressions.
using System.Text.RegularExpressions;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// The base is constructed with null; contains below decides using only the expressions given
    /// here.
    /// </summary>
    public class RegexFilesystemFilenameBlacklist : FilesystemFilenameBlacklist
    {
        private readonly java.util.List expressions;

        public RegexFilesystemFilenameBlacklist(java.util.List expressions) : base(null)
        {
            this.expressions = expressions;
        }

        public override bool contains(string filename)
        {
            // Each list element is cast to string, so a non-string element throws
            // InvalidCastException.
            foreach (string expression in expressions)
            {
                // Blank entries are skipped. Regex.IsMatch matches anywhere in the name unless
                // anchored: "tmp" matches "mytmpfile", while "\.tmp$" matches only names ending in
                // ".tmp". An invalid pattern throws.
                if (!string.IsNullOrWhiteSpace(expression) && Regex.IsMatch(filename, expression))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
