// Stand-in for the Cloud Files API wrapper (CF_IN_SYNC_STATE).
namespace CfWrapper
{
    public enum InSyncState
    {
        NotInSync = 0, InSync = 1,
        CF_IN_SYNC_STATE_NOT_IN_SYNC = 0, CF_IN_SYNC_STATE_IN_SYNC = 1
    }
}
