/*
 * Turns FileidMapper lookups that signal absence with NotfoundException into Try-style methods.
 * Each returns false and a null out value when the lookup finds nothing.
 */
using ch.cyberduck.core;
using Path = ch.cyberduck.core.Path;
using ch.cyberduck.core.exception;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.fs;

internal static class FileIdMapperExtensions
{
    public static bool TryReverse(this FileidMapper @this, string fileid, out Path path)
    {
        try
        {
            path = @this.reverse(fileid);
            return true;
        }
        catch (NotfoundException)
        {
            path = null;
            return false;
        }
    }

    /// <summary>
    /// Only NotfoundException is caught. Other exceptions from get, or an InvalidCastException when
    /// the id is not a string, still propagate.
    /// </summary>
    public static bool TryGet(this FileidMapper @this, Path path, out string fileid)
    {
        try
        {
            fileid = (string)@this.get(path);
            return true;
        }
        catch (NotfoundException)
        {
            fileid = null;
            return false;
        }
    }
}
