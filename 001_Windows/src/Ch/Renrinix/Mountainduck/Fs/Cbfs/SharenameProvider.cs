/*
 * Derives a share name from a bookmark's display name by replacing reserved characters with
 * underscores; a single shared instance serves all callers.
 */
using ch.cyberduck.core;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs;

public sealed class SharenameProvider
{
    public static SharenameProvider Instance { get; }

    static SharenameProvider()
    {
        Instance = new SharenameProvider();
    }

    private SharenameProvider()
    {
    }

    public string GetSharename(Host bookmark)
    {
        return SanitizeSharename(BookmarkNameProvider.toString(bookmark));
    }

    private string SanitizeSharename(string share)
    {
        char[] invalid = ['"', '/', '\\', '[', ']', ':', '|', '+', ';', ',', '?', '*', '='];
        // Example: "a:b?c" becomes "a_b_c", and each reserved character yields one underscore.
        return string.Join("_", share.Split(invalid));
    }
}
