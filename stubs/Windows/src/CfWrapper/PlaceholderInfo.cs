// Stand-in for the Cloud Files API wrapper (CF_PLACEHOLDER_STANDARD_INFO).
namespace CfWrapper
{
    public struct PlaceholderInfo
    {
        public PinState PinState { get; internal set; }
        public InSyncState InSyncState { get; internal set; }
        public long FileId { get; internal set; }
        public long OnDiskDataSize { get; internal set; }
        public long ModifiedDataSize { get; internal set; }
    }
}
