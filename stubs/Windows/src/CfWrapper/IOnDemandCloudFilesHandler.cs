// Stand-in for the Cloud Files API wrapper (the callbacks of on-demand directory population).
namespace CfWrapper
{
    public interface IOnDemandCloudFilesHandler
    {
        void FetchPlaceholders(Callbacks.CallbackInfo info, Callbacks.Parameters.FetchPlaceholders parameter, CreatePlaceholdersContext context);
        void CancelFetchPlaceholders(Callbacks.CallbackInfo info, Callbacks.CancelFlags flags);
    }
}
