// Stand-in for the Cloud Files API wrapper (the callbacks a sync provider registers on connect).
namespace CfWrapper
{
    public interface ICloudFilesHandler
    {
        void CancelFetchData(Callbacks.CallbackInfo info, Callbacks.Parameters.CancelFetchData parameter);
        void Dehydrate(Callbacks.CallbackInfo info, Callbacks.DehydrationReason reason, Callbacks.DehydrateFlags flags);
        void DehydrateCompletion(Callbacks.CallbackInfo info, Callbacks.DehydrationReason reason, Callbacks.DehydrateCompletionFlags flags);
        void Delete(Callbacks.CallbackInfo info, Callbacks.DeleteFlags flags);
        void DeleteCompletion(Callbacks.CallbackInfo info, Callbacks.DeleteCompletionFlags flags);
        void FetchData(Callbacks.CallbackInfo info, Callbacks.Parameters.FetchData parameter, TransferContext transfer);
        void FileOpenCompletion(Callbacks.CallbackInfo info, Callbacks.OpenCompletionFlags flags);
        void FileCloseCompletion(Callbacks.CallbackInfo info, Callbacks.CloseCompletionFlags flags);
        void Rename(Callbacks.CallbackInfo info, string targetPath, Callbacks.RenameFlags flags);
        void RenameCompletion(Callbacks.CallbackInfo info, string sourcePath, Callbacks.RenameCompletionFlags flags);
        void ValidateData(Callbacks.CallbackInfo info, long offset, long length, Callbacks.ValidateDataFlags flags);
    }
}
