// The path of a local item as the operating system takes it (long paths prefixed).
namespace Ch.Renrinix.Mountainduck.Core.Fs
{
    public static class LocalExtensions
    {
        public static string NativePath(ch.cyberduck.core.Local local) => global::System.IO.PathInternal.EnsureExtendedPrefixIfNeeded(local.getAbsolute());
    }
}
