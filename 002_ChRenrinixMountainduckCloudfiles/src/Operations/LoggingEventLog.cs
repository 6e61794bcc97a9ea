/*
 * Implements IFileSystemEventLog by writing each recorded event to the debug log, prefixed with
 * the UUID of the host given at construction; Step and Stop have no effect.
 */
using ch.cyberduck.core;
using org.apache.logging.log4j;
using Ch.Renrinix.Mountainduck.Cloudfiles.Operations.Internal;
using Ch.Renrinix.Mountainduck.Core.Fs;

namespace Ch.Renrinix.Mountainduck.Cloudfiles.Operations;

#pragma warning disable CS8625

public sealed class LoggingEventLog : IFileSystemEventLog
{
    private static readonly Logger Log = LogManager.getLogger(typeof(LoggingEventLog).FullName);

    private Host bookmark;

    public LoggingEventLog(Host bookmark)
    {
        this.bookmark = bookmark;
    }

    public void Record(FileSystemExEventArgs args)
    {
        Log.debug($"Received at {bookmark.getUuid()} - {args}");
    }

    public void Step()
    {

    }

    public void Stop()
    {

    }
}
