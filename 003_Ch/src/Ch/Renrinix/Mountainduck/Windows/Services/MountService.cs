/*
 * Holds RevealCallback, which takes a Local and a select flag defaulting to true.
 */
namespace ch.renrinix.mountainduck.windows.Services
{
    public static class MountService
    {
        public delegate bool RevealCallback(ch.cyberduck.core.Local local, bool select = true);
    }
}
