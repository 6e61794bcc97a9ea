// Stand-in for the Cloud Files API wrapper (CF_PLACEHOLDER_CREATE_INFO).
using System;

namespace CfWrapper
{
    public class CreatePlaceholderInfo
    {
        public string FileName { get; set; }
        public PlaceholderCreateFlags Flags { get; set; }
        public DateTimeOffset CreationTime { get; set; }
        public DateTimeOffset ChangeTime { get; set; }
        public DateTimeOffset LastWriteTime { get; set; }
        public DateTimeOffset AccessTime { get; set; }
    }
}
