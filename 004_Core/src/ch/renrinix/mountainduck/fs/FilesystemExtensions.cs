/*
 * Typed feature lookup: null unless the filesystem returns a T.
 */
namespace ch.renrinix.mountainduck.fs
{
    public static class FilesystemExtensions
    {
        public static T GetFeature<T>(this Filesystem filesystem) where T : class => filesystem.getFeature(typeof(T)) as T;
    }
}
