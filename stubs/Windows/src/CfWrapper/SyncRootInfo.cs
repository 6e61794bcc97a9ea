// Stand-in for the Cloud Files API wrapper (CF_SYNC_ROOT_PROVIDER_INFO).
namespace CfWrapper
{
    public struct SyncRootInfo
    {
        public CloudFiles.CF_SYNC_PROVIDER_STATUS ProviderStatus { get; set; }
    }
}
