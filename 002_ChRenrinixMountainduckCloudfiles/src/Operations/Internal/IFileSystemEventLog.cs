/*
 * Event sink; the watcher handler calls Record for each file event.
 */
namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal;

public interface IFileSystemEventLog
{
    void Record(FileSystemExEventArgs args);
    void Step();
    void Stop();
}
