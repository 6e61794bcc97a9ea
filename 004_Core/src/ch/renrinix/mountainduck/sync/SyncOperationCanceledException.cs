// A sync step that was not run.
namespace ch.renrinix.mountainduck.sync
{
    public class SyncOperationCanceledException : ch.cyberduck.core.exception.BackgroundException
    {
        public SyncOperationCanceledException(string message) : base(message, (global::System.Exception)null)
        {
        }
    }
}
