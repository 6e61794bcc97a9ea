// Stand-in for Apache Commons Lang 2 (org.apache.commons.lang.StringUtils).
namespace org.apache.commons.lang
{
    public static class StringUtils
    {
        public static string abbreviateMiddle(string str, string middle, int length)
        {
            if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(middle) || length >= str.Length || length < middle.Length + 2)
            {
                return str;
            }
            int targetSting = length - middle.Length;
            int startOffset = targetSting / 2 + targetSting % 2;
            int endOffset = str.Length - targetSting / 2;
            return str.Substring(0, startOffset) + middle + str.Substring(endOffset);
        }
    }
}
