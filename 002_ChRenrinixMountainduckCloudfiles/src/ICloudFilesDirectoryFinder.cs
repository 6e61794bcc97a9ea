/*
 * Support directory finder that also resolves a local folder per bookmark.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles;

using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

public interface ICloudFilesDirectoryFinder : SupportDirectoryFinder
{
    Local find(Host bookmark);
}
