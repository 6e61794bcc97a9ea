// Stand-in for the ch.cyberduck core library (SerializerFactory: serializers that write property list dictionaries).
using com.dd.plist;

namespace ch.cyberduck.core.serializer
{
    public static class SerializerFactory
    {
        public static Serializer get() => new DictionarySerializer();

        private sealed class DictionarySerializer : Serializer
        {
            private readonly NSDictionary dictionary = new NSDictionary();

            public void setStringForKey(string value, string key) => dictionary.put(key, value);

            public object getSerialized() => dictionary;
        }
    }
}
