/*
 * Contract for putting content on the pasteboard, tagged by a Java-style enum Type whose two
 * values, string and url, carry ordinals 0 and 1.
 */
namespace ch.renrinix.mountainduck.service
{
    public interface PasteboardService
    {
        void add(Type type, string content);

        public sealed class Type : java.lang.Enum
        {
            public static readonly Type @string = new Type("string", 0);
            public static readonly Type url = new Type("url", 1);

            private Type(string name, int ordinal) : base(name, ordinal)
            {
            }
        }
    }
}
