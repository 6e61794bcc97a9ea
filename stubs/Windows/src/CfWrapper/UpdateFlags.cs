// Stand-in for the Cloud Files API wrapper (CF_UPDATE_FLAGS).
namespace CfWrapper
{
    [System.Flags]
    public enum UpdateFlags
    {
        None = 0, VerifyInSync = 1, MarkInSync = 2, Dehydrate = 4, ClearInSync = 0x40,
        CF_UPDATE_FLAG_NONE = 0, CF_UPDATE_FLAG_VERIFY_IN_SYNC = 1, CF_UPDATE_FLAG_MARK_IN_SYNC = 2, CF_UPDATE_FLAG_DEHYDRATE = 4, CF_UPDATE_FLAG_CLEAR_IN_SYNC = 0x40
    }
}
