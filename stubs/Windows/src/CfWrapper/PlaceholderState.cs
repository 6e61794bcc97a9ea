// Stand-in for the Cloud Files API wrapper (CF_PLACEHOLDER_STATE).
namespace CfWrapper
{
    [System.Flags]
    public enum PlaceholderState : uint
    {
        NoStates = 0, Placeholder = 1, SyncRoot = 2, EssentialPropSet = 4, InSync = 8, Partial = 0x10, PartiallyOnDisk = 0x20
    }
}
