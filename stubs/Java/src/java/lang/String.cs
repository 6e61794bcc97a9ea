// Stand-in for the Java runtime (java.lang.String statics: format with the Java placeholders %s and %d).
namespace java.lang
{
    public static class String
    {
        public static string format(string format, params object[] args)
        {
            int i = 0;
            return global::System.Text.RegularExpressions.Regex.Replace(format, "%[sd]", m => i < args.Length ? global::System.Convert.ToString(args[i++]) : m.Value);
        }
    }
}
