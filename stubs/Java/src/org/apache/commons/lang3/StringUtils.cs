// Stand-in for Apache Commons Lang 3 (org.apache.commons.lang3.StringUtils).
namespace org.apache.commons.lang3
{
    public static class StringUtils
    {
        public static string abbreviate(string str, int maxWidth)
        {
            if (str == null || str.Length <= maxWidth)
            {
                return str;
            }
            if (maxWidth < 4)
            {
                // Java code that catches IllegalArgumentException won't catch this .NET
                // ArgumentException.
                throw new System.ArgumentException("Minimum abbreviation width is 4");
            }
            return str.Substring(0, maxWidth - 3) + "...";
        }
    }
}
