// Stand-in for the Cloud Files API wrapper (CF_SET_IN_SYNC_FLAGS).
namespace CfWrapper
{
    [System.Flags]
    public enum SetInSyncFlags
    {
        None = 0,
        CF_SET_IN_SYNC_FLAG_NONE = 0
    }
}
