// Stand-in for the ch.cyberduck core library (Serializer: writes named values into a serialized form).
namespace ch.cyberduck.core.serializer
{
    public interface Serializer
    {
        void setStringForKey(string value, string key);

        object getSerialized();
    }
}
