// Stand-in for the ch.cyberduck core library (PreferencesReader: reads typed preference values).
namespace ch.cyberduck.core.preferences
{
    public interface PreferencesReader
    {
        string getProperty(string property);

        bool getBoolean(string property);

        int getInteger(string property);

        long getLong(string property);

        java.util.List getList(string property);

        static java.util.List toList(string value)
        {
            var list = new java.util.ArrayList();
            if (value == null) return list;
            foreach (var item in value.Split(new[] { ' ', '\n', '\r', '\t' }, System.StringSplitOptions.RemoveEmptyEntries)) list.add(item);
            return list;
        }
    }
}
