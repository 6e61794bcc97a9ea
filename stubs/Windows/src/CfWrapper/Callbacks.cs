// Stand-in for the Cloud Files API wrapper (CF_CALLBACK_INFO, CF_CALLBACK_PARAMETERS and their flags).
using System;

namespace CfWrapper
{
    public static class Callbacks
    {
        public sealed class CallbackInfo
        {
            public string VolumeDosName { get; internal set; }
            public string NormalizedPath { get; internal set; }
            public long FileId { get; internal set; }
            public long FileSize { get; internal set; }
            public long RequestKey { get; internal set; }
            public long TransferKey { get; internal set; }
            public ProcessInfo ProcessInfo { get; internal set; }
            /// <summary>
            /// Status has no counterpart in CF_CALLBACK_INFO; here the acknowledge and ValidateData
            /// calls store their status in it rather than sending it to Windows through CfExecute.
            /// </summary>
            public uint? Status { get; internal set; }
        }

        public sealed class ProcessInfo
        {
            public uint ProcessId { get; internal set; }
            public string ImagePath { get; internal set; }
            public string CommandLine { get; internal set; }
        }

        [Flags] public enum CancelFlags { None = 0, NonIoRequest = 1 }
        [Flags] public enum CloseCompletionFlags { None = 0, Deleted = 1 }
        [Flags] public enum DehydrateCompletionFlags { None = 0, Background = 1, Dehydrated = 2 }
        [Flags] public enum DehydrateFlags { None = 0, Background = 1 }
        public enum DehydrationReason { None = 0, UserManually = 1, SystemLowSpace = 2, SystemInactivity = 3, SystemOsUpgrade = 4 }
        [Flags] public enum DeleteCompletionFlags { None = 0 }
        [Flags] public enum DeleteFlags { None = 0, IsDirectory = 1, IsUndelete = 2 }
        [Flags] public enum OpenCompletionFlags { None = 0, PlaceholderUnknown = 1, PlaceholderUnsupported = 2 }
        [Flags] public enum RenameCompletionFlags { None = 0 }
        [Flags] public enum RenameFlags { None = 0, IsDirectory = 1, SourceInScope = 2, TargetInScope = 4 }
        [Flags] public enum ValidateDataFlags { None = 0, ExplicitHydration = 2 }

        public static class Parameters
        {
            public sealed class FetchData
            {
                public long RequiredFileOffset { get; internal set; }
                public long RequiredLength { get; internal set; }
                public long OptionalFileOffset { get; internal set; }
                public long OptionalLength { get; internal set; }
            }

            public sealed class CancelFetchData
            {
                public long FileOffset { get; internal set; }
                public long Length { get; internal set; }
                public CancelFlags Flags { get; internal set; }
            }

            public sealed class FetchPlaceholders
            {
                public string Pattern { get; internal set; }
                public int Flags { get; internal set; }
            }
        }
    }
}
