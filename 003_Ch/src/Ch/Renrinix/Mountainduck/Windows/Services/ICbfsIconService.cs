using ch.cyberduck.core;
using java.io;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// Writes the volume icon of a bookmark's protocol.
    /// </summary>
    public interface ICbfsIconService
    {
        void CopyTo(Host bookmark, OutputStream output);
    }
}
