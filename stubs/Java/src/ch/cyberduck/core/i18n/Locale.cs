// Stand-in for the ch.cyberduck core library: a table of translated texts.
namespace ch.cyberduck.core.i18n
{
    public interface Locale
    {
        string localize(string key, string table);
    }
}
