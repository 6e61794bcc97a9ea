using ch.cyberduck.core;
using ch.cyberduck.core.local;

namespace ch.renrinix.mountainduck.service
{
    /// <summary>
    /// Reveals nothing, for mounts that must not open a window.
    /// </summary>
    public class DisabledRevealService : RevealService
    {
        public bool reveal(Local file) => false;

        public bool reveal(Local file, bool select) => false;
    }
}
