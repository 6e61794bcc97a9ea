// Prefixes long local paths with \\?\ so that Win32 calls accept them.
namespace System.IO
{
    internal static class PathInternal
    {
        private const int MaxShortPath = 260;

        internal static string EnsureExtendedPrefixIfNeeded(string path)
        {
            if (path == null || path.Length < MaxShortPath || !OperatingSystem.IsWindows() || path.StartsWith(@"\\?\", StringComparison.Ordinal))
            {
                return path;
            }
            return path.StartsWith(@"\\", StringComparison.Ordinal) ? @"\\?\UNC\" + path.Substring(2) : @"\\?\" + path;
        }
    }
}
