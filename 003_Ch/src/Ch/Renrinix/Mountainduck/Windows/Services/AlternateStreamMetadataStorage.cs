/*
 * Stores sync metadata for local files in NTFS alternate data streams, one stream per key, named
 * by the key's string form. get, set and delete each lock on the Local object they receive and
 * wrap failures in a java IOException. When the lock-dump preference read at type initialization
 * is on, that message also lists the process IDs that the Restart Manager reports as holding the
 * stream or its file. Writes stop timestamp updates on the stream handle before truncating and
 * rewriting it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.sync.metadata;
using java.util;
using Microsoft.Win32.SafeHandles;
using org.apache.logging.log4j;
using Splat;
using Trinet.Core.IO.Ntfs;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.System.RestartManager;
using System.Buffers;
using System.Runtime.CompilerServices;
using io = java.io;
using Buffer = System.Buffer;

namespace Ch.Renrinix.Mountainduck.Windows.Services;

public class AlternateStreamMetadataStorage : MetadataStorage
{
    private static readonly Logger Log = LogManager.getLogger(typeof(AlternateStreamMetadataStorage).FullName);

    /// <summary>
    /// Read once in the static constructor. When false, error messages carry no process list and no
    /// Restart Manager session is started.
    /// </summary>
    private static readonly bool lockDump = false;

    static AlternateStreamMetadataStorage()
    {
        lockDump = Locator.Current.GetService<Preferences>().getBoolean(
            "fs.sync.metadata.cache.experimental.lockdump");
    }

    /// <summary>
    /// Returns the same instance because there is no per-open state, so close and destroy have
    /// nothing to release.
    /// </summary>
    public MetadataStorage open()
    {
        return this;
    }

    public void close()
    {
    }

    public void destroy()
    {
    }

    public void delete(object o, MetadataStorage.Key key)
    {
        var local = (Local) o;
        // Locking on the Local instance only serializes calls made with that same object; two
        // different Local objects for one path do not exclude each other.
        lock (local)
        {
            AlternateDataStreamInfo stream = null;
            try
            {
                stream = FileSystem.GetAlternateDataStream(local.getAbsolute(), key.ToString());
                stream.Delete();
            }
            catch (Exception e)
            {
                var message = $"Unable to delete metadata {key} for {local}";
                if (stream is not null)
                    throw new io.IOException(FormatMessage(stream, message), e);
            }
        }
    }

    public java.nio.ByteBuffer get(object o, MetadataStorage.Key key)
    {
        var local = (Local) o;
        lock (local)
        {
            AlternateDataStreamInfo stream = null;
            try
            {
                // A missing stream is not an error: the method falls through and returns null, so
                // callers must treat null as "no metadata for this key".
                if (FileSystem.AlternateDataStreamExists(local.getAbsolute(), key.ToString()))
                {
                    stream = FileSystem.GetAlternateDataStream(local.getAbsolute(), key.ToString());
                    using var buffer = new MemoryStream();
                    using var f = stream.OpenRead();
                    // The whole stream is copied into memory, and the resulting array backs the
                    // returned buffer directly.
                    f.CopyTo(buffer);
                    return java.nio.ByteBuffer.wrap(buffer.ToArray());
                }
            }
            catch (Exception e)
            {
                var message = $"Unable to retrieve metadata {key} for {local}";
                if (stream is not null) message = FormatMessage(stream, message);

                throw new io.IOException(message, e);
            }

            return null;
        }
    }

    public void set(object o, MetadataStorage.Key key, java.nio.ByteBuffer value)
    {
        var local = (Local) o;
        lock (local)
        {
            AlternateDataStreamInfo stream = null;
            try
            {
                // OpenOrCreate creates the stream on the first write and reuses it afterward.
                stream = FileSystem.GetAlternateDataStream(local.getAbsolute(), key.ToString(),FileMode.OpenOrCreate);
                
                using var f = stream.OpenWrite();
                // Setting last access and last write to an all-ones FILETIME tells Windows not to
                // update those timestamps for later operations on this handle. That is why this
                // call must come before the truncate and write below; the creation time is left
                // alone by passing null.
                disableTimestamps(f.SafeFileHandle);
                // Truncating first keeps a shorter value from leaving trailing bytes of an older,
                // longer one. For example, writing 3 bytes over a 10-byte stream leaves a 3-byte
                // stream.
                f.SetLength(0);
                // The entire backing array of value is written, whatever the buffer's position or
                // limit.
                f.Write(value.array(), 0, value.array().Length);
            }
            catch (Exception e)
            {
                var message = $"Unable to write metadata {key} for {local}";
                if (stream is not null) message = FormatMessage(stream,message);
                
                throw new io.IOException(message, e);
            }
        }
    }

    public java.util.Set list(MetadataStorage.Key key)
    {
        // This storage cannot enumerate keys, so callers get an IOException wrapping
        // UnsupportedException.
        throw new io.IOException(new UnsupportedException());
    }

    private static void AppendProcessesInUse(AlternateDataStreamInfo streamInfo, StringBuilder resultText)
    {
        if (!lockDump) return;
        
        if (Log.isDebugEnabled()) Log.debug($"{resultText} - collect information about locking processes");
            
        // The process list starts on its own line after the original message. It is written
        // through an indented writer that appends to the same StringBuilder.
        resultText.AppendLine();

        using var writer = new StringWriter(resultText);
        using var indented = new IndentedTextWriter(writer) { Indent = 4 };
        FormatProcessesInUse(streamInfo, indented);
    }

    /// <summary>
    /// Builds the final exception text: the given message, plus the locking-process section when
    /// lockDump is on.
    /// </summary>
    private static string FormatMessage(AlternateDataStreamInfo streamInfo,string message)
    {
        var builder = new StringBuilder(message);
        AppendProcessesInUse(streamInfo,builder);
        return builder.ToString();
    }
    
    private static void FormatProcessesInUse(AlternateDataStreamInfo streamInfo, TextWriter resultText)
    {
        WIN32_ERROR result;
        // Restart Manager session keys are up to 32 characters, and the extra slot holds the
        // terminating null.
        Span<char> session = stackalloc char[33];
        uint handle;
        if ((result = PInvoke.RmStartSession(out handle, PWSTR.DangerousFromSpan(ref session))) != WIN32_ERROR.ERROR_SUCCESS)
        {
            resultText.WriteLine($"Failure starting RestartManager session: {result}");
            return;
        }

        try
        {
            // Both the stream path and its host file are registered, so a lock on either one is
            // reported. The pool may hand out a larger buffer, which is why only the first two
            // entries are passed.
            using var resources = MemoryPool<PCWSTR>.Shared.Rent(2);
            resources.Memory.Span[0] = PCWSTR.DangerousFromString(streamInfo.FullPath);
            resources.Memory.Span[1] = PCWSTR.DangerousFromString(streamInfo.FilePath);
            if ((result = PInvoke.RmRegisterResources(handle, rgsFileNames: resources.Memory[..2].Span)) !=
                WIN32_ERROR.ERROR_SUCCESS)
            {
                resultText.WriteLine($"Failure registering RestartManager resources: {result:X8}");
                return;
            }

            uint procInfoNeeded, procInfo;
            // This first call passes an empty buffer to ask only for the count. Success here means
            // no process holds the resources, while ERROR_MORE_DATA puts the needed entry count in
            // procInfoNeeded.
            if ((result = PInvoke.RmGetList(handle, out procInfoNeeded, out procInfo, default, out _)) == WIN32_ERROR.ERROR_SUCCESS)
            {
                resultText.WriteLine("No locks found.");
                return;
            }

            if (result != WIN32_ERROR.ERROR_MORE_DATA)
            {
                resultText.WriteLine($"Failure getting list size: {result:X8}");
                return;
            }

             // The second call fills a buffer sized from the first count. procInfo then holds how
             // many entries were actually written, and it bounds the loop below because the rented
             // memory may be larger.
             using var procInfoOwner = MemoryPool<RM_PROCESS_INFO>.Shared.Rent((int) procInfoNeeded);
            if ((result = PInvoke.RmGetList(handle, out procInfoNeeded, out procInfo, procInfoOwner.Memory.Span, out _)) !=
                WIN32_ERROR.ERROR_SUCCESS)
            {
                resultText.WriteLine($"Failure getting list: {result:X8}");
                return;
            }

            var infoSpan = procInfoOwner.Memory.Slice(0,(int)procInfo).Span;
            // Each process ID is printed as eight hex digits; for example, PID 4660 appears as
            // "App: 00001234".
            for (var i = 0; i < infoSpan.Length; i++)
                resultText.WriteLine($"App: {infoSpan[i].Process.dwProcessId:X8}");
        }
        finally
        {
            // Ending the session in finally releases it on every return path once the session has
            // started.
            PInvoke.RmEndSession(handle);
        }
    }

    private void disableTimestamps(SafeFileHandle handle)
    {
        System.Runtime.InteropServices.ComTypes.FILETIME ft = new()
        {
            dwHighDateTime = -1, dwLowDateTime = -1
        };

        PInvoke.SetFileTime(
            handle,
            null,
            ft,
            ft);
    }
}
