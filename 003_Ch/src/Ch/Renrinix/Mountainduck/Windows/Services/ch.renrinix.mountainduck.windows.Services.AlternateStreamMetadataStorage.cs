/*
 * Stores sync metadata for a local file in NTFS alternate data streams on that file, one stream
 * per key, named by the key's ToString. Reads, writes and deletes each lock on the Local object
 * passed in and wrap failures in Java IOException. When the lockdump preference is on, the error
 * messages also list the processes that the Windows Restart Manager reports as using the stream.
 * The untyped interface members cast their argument to Local and forward to the typed methods.
 */
using System;
using System.Buffers;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.sync.metadata;
using java.nio;
using Microsoft.Win32.SafeHandles;
using Splat;
using Trinet.Core.IO.Ntfs;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.System.RestartManager;
using AlternateDataStreamInfo = Trinet.Core.IO.Ntfs.AlternateDataStreamInfo;
using IOException = java.io.IOException;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// Alternative stream based sync metadata storage for Windows. 
    /// </summary>
    public class AlternateStreamMetadataStorage : MetadataStorage
    {
        /// <summary>
        /// Write an abstract of processes locking the file.
        /// </summary>
        private static readonly bool lockDump = false;

        /// <summary>
        /// Logging context
        /// </summary>
        private static readonly org.apache.logging.log4j.Logger Log =
            org.apache.logging.log4j.LogManager.getLogger(typeof(AlternateStreamMetadataStorage).FullName);

        /// <summary>
        /// Runs once before first use and needs a Preferences service already registered with the
        /// Splat locator. The preference then decides, for the whole process, whether lock dumps
        /// are collected.
        /// </summary>
        static AlternateStreamMetadataStorage()
        {
            lockDump = Locator.Current.GetService<Preferences>().getBoolean("fs.sync.metadata.cache.experimental.lockdump");
        }

        public void close()
        {
        }

        public void delete(Local f, MetadataStorage.Key key)
        {
            // Locking the Local instance serialises callers that share the same object; two
            // distinct Local objects for one path are not serialised with each other.
            lock (f)
            {
                AlternateDataStreamInfo streamInfo = null;
                try
                {
                    streamInfo = FileSystem.GetAlternateDataStream(f.getAbsolute(), key.ToString());
                    streamInfo.Delete();
                }
                catch (Exception e)
                {
                    var message = $"Unable to delete metadata {key} for {f}";
                    if (streamInfo != null)
                    {
                        throw new IOException(FormatMessage(streamInfo, message), e);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stream content as a heap ByteBuffer, or null when the file has no stream for
        /// this key; the whole stream is first copied through a memory buffer.
        /// </summary>
        public ByteBuffer @get(Local f, MetadataStorage.Key key)
        {
            lock (f)
            {
                AlternateDataStreamInfo streamInfo = null;
                try
                {
                    // Checking for existence first lets a missing key yield null instead of an
                    // exception.
                    if (FileSystem.AlternateDataStreamExists(f.getAbsolute(), key.ToString()))
                    {
                        streamInfo = FileSystem.GetAlternateDataStream(f.getAbsolute(), key.ToString());
                        using (var bytes = new MemoryStream())
                        using (var stream = streamInfo.OpenRead())
                        {
                            stream.CopyTo(bytes);
                            return ByteBuffer.wrap(bytes.ToArray());
                        }
                    }
                }
                catch (Exception e)
                {
                    var message = $"Unable to retrieve metadata {key} for {f}";
                    if (streamInfo != null)
                    {
                        // streamInfo is only set once the stream lookup succeeded, so process
                        // details are added only for failures after that point.
                        message = FormatMessage(streamInfo, message);
                    }
                    throw new IOException(message, e);
                }

                return null;
            }
        }

        public void set(Local f, MetadataStorage.Key key, ByteBuffer value)
        {
            lock (f)
            {
                AlternateDataStreamInfo streamInfo = null;
                try
                {
                    // OpenOrCreate lets the first write for a key create the stream.
                    streamInfo = FileSystem.GetAlternateDataStream(f.getAbsolute(), key.ToString(), FileMode.OpenOrCreate);
                    using (var writeStream = streamInfo.OpenWrite())
                    {
                        // Timestamp updates are turned off on this handle before writing, so
                        // storing metadata through it does not move the last access and last write
                        // times.
                        disableTimestamps(writeStream.SafeFileHandle);
                        // Truncating first leaves no old tail behind: writing 4 bytes over a
                        // 10-byte stream would otherwise keep 6 stale bytes.
                        writeStream.SetLength(0);
                        writeStream.Write(value.array(), 0, value.array().Length);
                    }
                }
                catch (Exception e)
                {
                    var message = $"Unable to write metadata {key} for {f}";
                    if (streamInfo != null)
                    {
                        message = FormatMessage(streamInfo, message);
                    }
                    throw new IOException(message, e);
                }
            }
        }

        /// <summary>
        /// Append processes locking this stream to text.
        /// </summary>
        /// <param name="streamInfo"></param>
        /// <param name="resultText"></param>
        private static void AppendProcessesInUse(AlternateDataStreamInfo streamInfo, StringBuilder resultText)
        {
            // With lock dumps off, the message is returned unchanged.
            if (!lockDump)
            {
                return;
            }
            if (Log.isDebugEnabled())
            {
                Log.debug($"{resultText} - collect information about locking processes");
            }

            // The process list starts on a new line after the message. The StringWriter writes
            // straight into the same StringBuilder, so the caller's builder receives the indented
            // list.
            resultText.AppendLine();
            using var writer = new StringWriter(resultText);
            using var indented = new IndentedTextWriter(writer) {Indent = 4};
            
            FormatProcessesInUse(streamInfo, indented);
        }
        
        /// <summary>
        /// Amend exception message with process information.
        /// </summary>
        /// <param name="streamInfo"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static string FormatMessage(AlternateDataStreamInfo streamInfo, string message)
        {
            var resultText = new StringBuilder(message);
            AppendProcessesInUse(streamInfo, resultText);
            return resultText.ToString();
        }

        /// <summary>
        /// Find processes using this file path.
        /// </summary>
        private static void FormatProcessesInUse(AlternateDataStreamInfo streamInfo, TextWriter resultText)
        {
            var retCode = 0U;

            const int errorMoreData = (int)WIN32_ERROR.ERROR_MORE_DATA;
            // If any Restart Manager entry point is unavailable, the dump reports no support
            // instead of calling it.
            if (RestartManager.RmStartSession is not { } startSession ||
                RestartManager.RmRegisterResources is not { } registerResources ||
                RestartManager.RmGetList is not { } getList ||
                RestartManager.RmEndSession is not { } endSession)
            {
                resultText.WriteLine($"Error getting process information: Not supported.");
                return;
            }

            // The session key is the path's string hash written as eight hex digits; for example,
            // a hash of 255 gives 000000FF.
            string sessionKey = streamInfo.FullPath.GetHashCode().ToString("X8");
            // A nonzero return means no session exists, so the method returns before the try block
            // and endSession is not called.
            retCode = startSession(out var session, 0, sessionKey);
            if (retCode != 0)
            {
                resultText.WriteLine(
                    String.Format("Failure starting RestartManager session: {0:X8}", retCode));
                return;
            }

            try
            {
                using var resources = MemoryPool<PWSTR>.Shared.Rent(2);
                // Both the full stream path and the plain file path are registered, so processes
                // holding either one are listed.
                resources.Memory.Span[0] = streamInfo.FullPath;
                resources.Memory.Span[1] = streamInfo.FilePath;

                retCode = registerResources(session, resources.Memory.Slice(0, 2).Span, Span<RM_UNIQUE_PROCESS>.Empty, Span<PWSTR>.Empty);
                if (retCode != 0)
                {
                    resultText.WriteLine(
                        String.Format("Failure registering RestartManager resources: {0:X8}", retCode));
                    return;
                }

                // First call with an empty buffer only asks for the needed size; ERROR_MORE_DATA
                // (234) means locks exist and their count is in needed.
                retCode = getList(session, out var needed, Span<RM_PROCESS_INFO>.Empty, out var lockedApps);
                // After a result of 0 the method still goes on to rent a buffer and query again.
                switch (retCode)
                {
                    case 0:
                        resultText.WriteLine("No locks found.");
                        break;
                    case errorMoreData:
                        break;
                    default:
                        resultText.WriteLine(
                            String.Format("Failure getting list size: {0:X8}", retCode));
                        return;
                }

                // Rent may hand back more entries than requested, so only the lockedApps filled
                // entries are read.
                using var lockedAppInfo = MemoryPool<RM_PROCESS_INFO>.Shared.Rent((int) needed);
                var span = lockedAppInfo.Memory.Span;
                // The second call fills the rented span and sets lockedApps to the number of
                // entries written.
                retCode = getList(session, out needed, span, out lockedApps);
                if (retCode != 0)
                {
                    resultText.WriteLine(
                        String.Format("Failure getting list: {0:X8}", retCode));
                    return;
                }

                foreach (var info in span[..(int)lockedApps])
                {
                    // Each line names the application, its process id and its Restart Manager
                    // status.
                    resultText.WriteLine($"App: {info.strAppName} (#{info.Process.dwProcessId}, {(RM_APP_STATUS) info.AppStatus})");
                }
            }
            finally
            {
                // No matter what happens, end the session
                endSession(session);
            }
        }

        /// <summary>
        /// Disable all timestamp updates. This does not work when we set a descriptor value!
        /// </summary>
        /// <param name="handle"></param>
        private void disableTimestamps(SafeFileHandle handle)
        {
            // Inverting 0 sets every bit, so both halves become 0xFFFFFFFF. Passed for last access
            // and last write, that value tells SetFileTime to stop updating those times for later
            // operations on this handle, while null leaves the creation time alone.
            var epoch = 0;
            var timestamp = new System.Runtime.InteropServices.ComTypes.FILETIME
            {
                dwHighDateTime = ~epoch,
                dwLowDateTime = ~epoch
            };

            PInvoke.SetFileTime(handle, null, timestamp, timestamp);
        }

        /// <summary>
        /// open hands back this same instance, and destroy, like close, has nothing to release.
        /// </summary>
        MetadataStorage MetadataStorage.open() => this;

        void MetadataStorage.destroy() { }

        /// <summary>
        /// The untyped overloads cast to Local, so passing any other object throws
        /// InvalidCastException.
        /// </summary>
        void MetadataStorage.delete(object o, MetadataStorage.Key key) => delete((Local) o, key);

        ByteBuffer MetadataStorage.get(object o, MetadataStorage.Key key) => get((Local) o, key);

        void MetadataStorage.set(object o, MetadataStorage.Key key, ByteBuffer value) => set((Local) o, key, value);

        /// <summary>
        /// Listing keys is not supported here and always throws.
        /// </summary>
        java.util.Set MetadataStorage.list(MetadataStorage.Key key) => throw new IOException(new ch.cyberduck.core.exception.UnsupportedException());
    }
}
