using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.service
{
    public interface LocalAliasResolver
    {
        string create(Local local);

        Local resolve(Path file);

        Local resolve(string identifier);
    }
}
