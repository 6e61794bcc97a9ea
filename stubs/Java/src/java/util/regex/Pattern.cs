// Stand-in for the Java runtime (java.util.regex.Pattern).
namespace java.util.regex
{
    public sealed class Pattern
    {
        private readonly System.Text.RegularExpressions.Regex regex;

        private Pattern(string expression)
        {
            // Parsed with .NET regex syntax; errors throw ArgumentException, not
            // PatternSyntaxException.
            regex = new System.Text.RegularExpressions.Regex(expression);
        }

        public static Pattern compile(string expression) => new Pattern(expression);

        public string pattern() => regex.ToString();

        public override string ToString() => regex.ToString();
    }
}
