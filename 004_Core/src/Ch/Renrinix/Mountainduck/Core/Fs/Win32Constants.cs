// Constants of the Windows file system.
using System;

namespace Ch.Renrinix.Mountainduck.Core.Fs
{
    public static class Win32Constants
    {
        public static readonly DateTime WIN32_EPOCH_DATE = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}
