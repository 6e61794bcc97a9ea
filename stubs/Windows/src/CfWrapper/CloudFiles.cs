// Stand-in for the Cloud Files API wrapper (cfapi.h): placeholders are plain files and folders under the sync root, their state is kept in a file beside the root, and a caller raises the callbacks in process as Windows would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text.Json;
using System.Threading;
using Windows.Storage.Streams;

namespace CfWrapper
{
    public class CloudFiles : IDisposable
    {
        public enum CF_SYNC_PROVIDER_STATUS : uint
        {
            CF_SYNC_PROVIDER_STATUS_DISCONNECTED = 0,
            CF_SYNC_PROVIDER_STATUS_IDLE = 1,
            CF_SYNC_PROVIDER_STATUS_TERMINATED = 0xC0000001
        }

        internal const int E_NOT_A_CLOUD_FILE = unchecked((int)0x80070178);
        internal const int E_NOT_A_CLOUD_SYNC_ROOT = unchecked((int)0x80070195);
        internal const int E_ALREADY_EXISTS = unchecked((int)0x800700B7);
        internal const int E_PROVIDER_NOT_RUNNING = unchecked((int)0x8007016A);
        internal const int E_UNSUCCESSFUL = unchecked((int)0x80070185);

        private static readonly Dictionary<string, Root> roots = new Dictionary<string, Root>(StringComparer.OrdinalIgnoreCase);
        private static long keys;

        private readonly Root root;
        private readonly ICloudFilesHandler handler;
        private readonly long connectionKey = Interlocked.Increment(ref keys);

        public string Path { get; }

        public CloudFiles(string path, ICloudFilesHandler handler)
        {
            Path = System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar);
            this.handler = handler;
            root = RootOf(Path, true);
        }

        /// <summary>
        /// Writes only a state file holding the root's entry; the provider name, identity and
        /// policies that CfRegisterSyncRoot records have no place here.
        /// </summary>
        public static void RegisterSyncRoot(string path)
        {
            var r = RootOf(System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar), true);
            Directory.CreateDirectory(r.Path);
            lock (r) { r.Entry(r.Path, true).Dir = true; r.Save(); }
        }

        public static bool SyncRootExists(string path)
        {
            return File.Exists(StateFile(System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar)));
        }

        /// <summary>
        /// Provider status comes from this process's root table, so a provider connected from
        /// another process reads as disconnected, unlike CfGetSyncRootInfo.
        /// </summary>
        public static Exception GetSyncRootProvider(string path, out SyncRootInfo info)
        {
            info = default;
            if (!SyncRootExists(path))
            {
                return Failure(E_NOT_A_CLOUD_SYNC_ROOT, path);
            }
            var r = RootOf(System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar), true);
            info.ProviderStatus = r.Connection != null ? CF_SYNC_PROVIDER_STATUS.CF_SYNC_PROVIDER_STATUS_IDLE : CF_SYNC_PROVIDER_STATUS.CF_SYNC_PROVIDER_STATUS_DISCONNECTED;
            return null;
        }

        public static Exception GetPlaceholderStandard(string path, out PlaceholderInfo info)
        {
            info = default;
            var full = Full(path);
            var r = RootOf(full, false);
            Entry e;
            if (r == null || (e = r.Find(full)) == null || !Exists(full))
            {
                return Failure(E_NOT_A_CLOUD_FILE, path);
            }
            // Windows clears in-sync when a file is written, but here a change is found by
            // comparing length and write time with the snapshot taken by Synced, and
            // ModifiedDataSize is then the whole file length.
            var modified = r.Modified(full, e);
            info.PinState = e.Pin;
            info.InSyncState = e.InSync && modified < 0 ? InSyncState.InSync : InSyncState.NotInSync;
            info.FileId = FileIdOf(full);
            // A partly hydrated file reports no data on disk, where Windows counts the bytes
            // already fetched.
            info.OnDiskDataSize = e.Partial || e.Dir ? 0 : new FileInfo(full).Length;
            info.ModifiedDataSize = Math.Max(0, modified);
            return null;
        }

        public static Exception GetPlaceholderBasic(string path, out PlaceholderInfo info)
        {
            return GetPlaceholderStandard(path, out info);
        }

        public static Exception GetPlaceholderState(string path, ref PlaceholderState state)
        {
            var full = Full(path);
            var r = RootOf(full, false);
            Entry e;
            if (r == null || (e = r.Find(full)) == null || !Exists(full))
            {
                return Failure(E_NOT_A_CLOUD_FILE, path);
            }
            state = PlaceholderState.Placeholder;
            if (string.Equals(full, r.Path, StringComparison.OrdinalIgnoreCase)) state |= PlaceholderState.SyncRoot;
            if (e.InSync && r.Modified(full, e) < 0) state |= PlaceholderState.InSync;
            if (e.Partial || (e.Dir && !e.Populated)) state |= PlaceholderState.Partial;
            return null;
        }

        public void Connect()
        {
            lock (root)
            {
                // Connections live only in this process's root table: a second object on the root
                // fails, the same object may connect again, and other processes are not seen.
                if (root.Connection != null && root.Connection != this)
                {
                    throw new COMException("Sync root already connected", unchecked((int)0x8007017A));
                }
                root.Connection = this;
            }
        }

        public void Disconnect()
        {
            lock (root)
            {
                if (root.Connection == this) root.Connection = null;
            }
        }

        public void Dispose()
        {
            Disconnect();
        }

        public CreatePlaceholdersContext CreatePlaceholders(string directory)
        {
            return new CreatePlaceholdersContext(this, Full(directory), false);
        }

        public void ConvertToPlaceholder(string path, IBuffer identity)
        {
            var full = Full(path);
            if (!Exists(full)) throw new FileNotFoundException(path, path);
            lock (root)
            {
                var e = root.Find(full);
                if (e != null) throw Failure(E_ALREADY_EXISTS, path);
                e = root.Entry(full, true);
                e.Dir = Directory.Exists(full);
                e.Populated = true;
                e.Identity = identity?.ToArray();
                root.Synced(full, e);
                root.Save();
            }
        }

        public void ConvertToRegularFile(string path)
        {
            var full = Full(path);
            lock (root)
            {
                if (root.Find(full) == null) throw Failure(E_NOT_A_CLOUD_FILE, path);
                root.Remove(full);
                root.Save();
            }
        }

        /// <summary>
        /// Flags and usn are ignored, so the state is set even where CfSetInSyncState would fail on
        /// a USN that no longer matches.
        /// </summary>
        public void SetInSyncState(string path, InSyncState state, SetInSyncFlags flags, long? usn = null)
        {
            var full = Full(path);
            lock (root)
            {
                var e = root.Find(full) ?? throw Failure(E_NOT_A_CLOUD_FILE, path);
                e.InSync = state == InSyncState.InSync;
                if (e.InSync) root.Synced(full, e);
                root.Save();
            }
        }

        /// <summary>
        /// Flags are ignored, so the pin state never recurses into a folder's children.
        /// </summary>
        public void SetPinState(string path, PinState state, SetPinFlags flags)
        {
            var full = Full(path);
            bool changed;
            lock (root)
            {
                var e = root.Find(full) ?? throw Failure(E_NOT_A_CLOUD_FILE, path);
                changed = e.Pin != state;
                e.Pin = state;
                root.Save();
            }
            if (changed)
            {
                File.SetLastAccessTimeUtc(full, File.GetLastAccessTimeUtc(full));
            }
        }

        /// <summary>
        /// Change time, attributes and dehydrate ranges are ignored, dehydration always covers the
        /// whole file, and usn is the current UTC tick count rather than a journal number.
        /// </summary>
        public void UpdatePlaceholder(string path, long? size, DateTimeOffset? creationTime, DateTimeOffset? accessTime, DateTimeOffset? writeTime, DateTimeOffset? changeTime,
            FileAttributes? attributes, IBuffer identity, UpdateFlags flags, long[] dehydrateRanges, out long usn)
        {
            var full = Full(path);
            lock (root)
            {
                var e = root.Find(full) ?? throw Failure(E_NOT_A_CLOUD_FILE, path);
                if (identity != null) e.Identity = identity.ToArray();
                if (flags.HasFlag(UpdateFlags.Dehydrate) && !e.Dir)
                {
                    // As on Windows, a placeholder with no data on disk is left untouched.
                    var length = size ?? new FileInfo(full).Length;
                    if (!e.Partial && length > 0 || e.Size != length)
                    {
                        e.Size = length;
                        Dehydrated(full, e);
                    }
                }
                else if (size.HasValue && !e.Dir)
                {
                    e.Size = size.Value;
                    if (e.Partial) Dehydrated(full, e);
                }
                if (creationTime.HasValue) File.SetCreationTimeUtc(full, creationTime.Value.UtcDateTime);
                if (accessTime.HasValue) File.SetLastAccessTimeUtc(full, accessTime.Value.UtcDateTime);
                if (writeTime.HasValue) File.SetLastWriteTimeUtc(full, writeTime.Value.UtcDateTime);
                if (flags.HasFlag(UpdateFlags.ClearInSync)) e.InSync = false;
                if (flags.HasFlag(UpdateFlags.MarkInSync)) e.InSync = true;
                root.Synced(full, e);
                root.Save();
            }
            usn = DateTime.UtcNow.Ticks;
        }

        public void Dehydrate(string path)
        {
            UpdatePlaceholder(path, null, null, null, null, null, null, null, UpdateFlags.Dehydrate, null, out _);
        }

        /// <summary>
        /// Windows would raise FetchData from the filter on access; here the handler is called
        /// synchronously on this thread for the whole file, up to three times while the entry stays
        /// partial.
        /// </summary>
        public void Hydrate(string path)
        {
            var full = Full(path);
            Entry e;
            lock (root)
            {
                e = root.Find(full) ?? throw Failure(E_NOT_A_CLOUD_FILE, path);
            }
            for (int attempt = 0; e.Partial && attempt < 3; attempt++)
            {
                var size = e.Size;
                var info = Info(full, e);
                var transfer = GetTransferContext(full);
                Handler().FetchData(info, new Callbacks.Parameters.FetchData { RequiredFileOffset = 0, RequiredLength = size, OptionalFileOffset = 0, OptionalLength = size }, transfer);
                if (transfer.Status is uint status && status != 0)
                {
                    throw new COMException($"Hydration of {path} failed with status 0x{status:X8}", E_UNSUCCESSFUL);
                }
            }
            if (e.Partial)
            {
                throw new COMException($"Hydration of {path} incomplete", E_UNSUCCESSFUL);
            }
        }

        /// <summary>
        /// No Cloud Files call matches this: Windows raises FetchPlaceholders when a folder is
        /// enumerated, whereas here a caller raises it with the pattern * and gets back the status
        /// the handler set.
        /// </summary>
        public uint RaiseFetchPlaceholders(string directory)
        {
            var full = Full(directory);
            Entry e;
            lock (root)
            {
                e = root.Find(full) ?? throw Failure(E_NOT_A_CLOUD_FILE, directory);
            }
            var context = new CreatePlaceholdersContext(this, full, true);
            ((IOnDemandCloudFilesHandler)Handler()).FetchPlaceholders(Info(full, e), new Callbacks.Parameters.FetchPlaceholders { Pattern = "*" }, context);
            return context.Status ?? 0;
        }

        public TransferContext GetTransferContext(string path)
        {
            return new TransferContext { File = Full(path), ConnectionKey = connectionKey, TransferKey = Interlocked.Increment(ref keys) };
        }

        public void TransferData(TransferContext transfer, long offset, long length, IBuffer buffer)
        {
            var bytes = buffer.ToArray(0, (int)length);
            using (var stream = new FileStream(transfer.File, FileMode.Open, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
            {
                stream.Seek(offset, SeekOrigin.Begin);
                stream.Write(bytes, 0, bytes.Length);
            }
            transfer.Transferred += length;
            lock (root)
            {
                var e = root.Find(transfer.File);
                if (e != null && e.Partial && transfer.Transferred >= e.Size)
                {
                    e.Partial = false;
                    root.Synced(transfer.File, e);
                    root.Save();
                }
            }
        }

        /// <summary>
        /// A failure status is only stored for Hydrate to throw; no file I/O is failed as it would
        /// be on Windows.
        /// </summary>
        public void TransferData(TransferContext transfer, uint status)
        {
            transfer.Status = status;
        }

        public void RestartHydration(Callbacks.CallbackInfo info, Operations.RestartHydrationFlags flags, long length)
        {
            var full = info.VolumeDosName + info.NormalizedPath;
            lock (root)
            {
                var e = root.Find(full) ?? throw Failure(E_NOT_A_CLOUD_FILE, full);
                e.Size = length;
                Dehydrated(full, e);
                root.Save();
            }
        }

        public void AcknowledgeDehydrate(Callbacks.CallbackInfo info, uint status)
        {
            info.Status = status;
        }

        public void AcknowledgeDelete(Callbacks.CallbackInfo info, uint status)
        {
            info.Status = status;
        }

        public void AcknowledgeRename(Callbacks.CallbackInfo info, uint status)
        {
            info.Status = status;
        }

        public void ValidateData(Callbacks.CallbackInfo info, long offset, long length, uint status)
        {
            info.Status = status;
        }

        internal void Created(string directory, CreatePlaceholderInfo item, long size, bool dir, IBuffer identity, bool populate)
        {
            var full = System.IO.Path.Combine(directory, item.FileName);
            if (Exists(full))
            {
                throw Failure(E_ALREADY_EXISTS, full);
            }
            lock (root)
            {
                if (dir)
                {
                    Directory.CreateDirectory(full);
                    Directory.SetCreationTimeUtc(full, item.CreationTime.UtcDateTime);
                    Directory.SetLastWriteTimeUtc(full, item.LastWriteTime.UtcDateTime);
                }
                else
                {
                    using (var stream = new FileStream(full, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                    {
                        stream.SetLength(size);
                    }
                    File.SetCreationTimeUtc(full, item.CreationTime.UtcDateTime);
                    File.SetLastWriteTimeUtc(full, item.LastWriteTime.UtcDateTime);
                    File.SetLastAccessTimeUtc(full, item.AccessTime.UtcDateTime);
                }
                var e = root.Entry(full, true);
                e.Dir = dir;
                e.Size = size;
                e.Partial = !dir && size > 0;
                e.Populated = item.Flags.HasFlag(PlaceholderCreateFlags.DisableOnDemandPopulation);
                e.InSync = item.Flags.HasFlag(PlaceholderCreateFlags.MarkInSync);
                e.Identity = identity?.ToArray();
                root.Synced(full, e);
                if (populate)
                {
                    var parent = root.Find(directory);
                    if (parent != null) parent.Populated = true;
                }
                root.Save();
            }
        }

        internal void Populated(string directory)
        {
            lock (root)
            {
                var parent = root.Find(directory);
                if (parent != null) parent.Populated = true;
                root.Save();
            }
        }

        internal static Entry EntryOf(string path, out Root r)
        {
            var full = Full(path);
            r = RootOf(full, false);
            return r?.Find(full);
        }

        private ICloudFilesHandler Handler()
        {
            if (root.Connection != this)
            {
                throw new COMException("The cloud sync provider is not running", E_PROVIDER_NOT_RUNNING);
            }
            return handler;
        }

        private Callbacks.CallbackInfo Info(string full, Entry e)
        {
            // ProcessInfo always describes this process, since callbacks are raised in process,
            // while Windows reports the process whose access caused the callback.
            var volume = OperatingSystem.IsWindows() ? full.Substring(0, 2) : string.Empty;
            using var process = System.Diagnostics.Process.GetCurrentProcess();
            return new Callbacks.CallbackInfo
            {
                VolumeDosName = volume,
                NormalizedPath = full.Substring(volume.Length),
                FileId = FileIdOf(full),
                FileSize = e.Size,
                RequestKey = Interlocked.Increment(ref keys),
                TransferKey = Interlocked.Increment(ref keys),
                ProcessInfo = new Callbacks.ProcessInfo { ProcessId = (uint)process.Id, ImagePath = Environment.ProcessPath, CommandLine = Environment.CommandLine }
            };
        }

        /// <summary>
        /// Truncating to zero and growing back leaves a zero-filled file of the old size with its
        /// creation and write times restored; reading it returns zeros rather than fetching data as
        /// a dehydrated Windows placeholder would.
        /// </summary>
        private static void Dehydrated(string full, Entry e)
        {
            var times = (File.GetCreationTimeUtc(full), File.GetLastWriteTimeUtc(full));
            using (var stream = new FileStream(full, FileMode.Open, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
            {
                stream.SetLength(0);
                stream.SetLength(e.Size);
            }
            File.SetCreationTimeUtc(full, times.Item1);
            File.SetLastWriteTimeUtc(full, times.Item2);
            e.Partial = e.Size > 0;
        }

        private static bool Exists(string full) => File.Exists(full) || Directory.Exists(full);

        private static string Full(string path) => System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar);

        private static string StateFile(string rootPath) =>
            System.IO.Path.Combine(System.IO.Path.GetDirectoryName(rootPath) ?? rootPath, "." + System.IO.Path.GetFileName(rootPath) + ".cfstate");

        /// <summary>
        /// Walks from the path up through its parents to the first root cached in this process or
        /// having a state file beside it; with create, an unknown path becomes a new unsaved root.
        /// </summary>
        private static Root RootOf(string full, bool create)
        {
            lock (roots)
            {
                for (var p = full; !string.IsNullOrEmpty(p); p = System.IO.Path.GetDirectoryName(p))
                {
                    if (roots.TryGetValue(p, out var known)) return known;
                    if (File.Exists(StateFile(p)))
                    {
                        return roots[p] = Root.Load(p, StateFile(p));
                    }
                }
                return create ? roots[full] = new Root { Path = full, File = StateFile(full) } : null;
            }
        }

        internal static Exception Failure(int hresult, string path)
        {
            return new COMException($"{path}: 0x{hresult:X8}", hresult);
        }

        internal static long FileIdOf(string path)
        {
            if (OperatingSystem.IsWindows())
            {
                using var handle = CreateFileW(path, 0, 7, IntPtr.Zero, 3, 0x02000000, IntPtr.Zero);
                if (handle.IsInvalid || !GetFileInformationByHandle(handle, out var info)) throw new IOException(path);
                return ((long)info.nFileIndexHigh << 32) | info.nFileIndexLow;
            }
            var buffer = new byte[256];
            if (stat(path, buffer) != 0) throw new FileNotFoundException(path, path);
            return BitConverter.ToInt64(buffer, 8);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int stat(string path, byte[] buffer);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Microsoft.Win32.SafeHandles.SafeFileHandle CreateFileW(string name, uint access, uint share, IntPtr security, uint disposition, uint flags, IntPtr template);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool GetFileInformationByHandle(Microsoft.Win32.SafeHandles.SafeFileHandle handle, out BY_HANDLE_FILE_INFORMATION info);

        [StructLayout(LayoutKind.Sequential)]
        private struct BY_HANDLE_FILE_INFORMATION
        {
            public uint dwFileAttributes;
            public long ftCreationTime, ftLastAccessTime, ftLastWriteTime;
            public uint dwVolumeSerialNumber, nFileSizeHigh, nFileSizeLow, nNumberOfLinks, nFileIndexHigh, nFileIndexLow;
        }

        internal sealed class Entry
        {
            public bool Dir { get; set; }
            public PinState Pin { get; set; }
            public bool InSync { get; set; }
            public bool Partial { get; set; }
            public bool Populated { get; set; }
            public bool Error { get; set; }
            public long Size { get; set; }
            public byte[] Identity { get; set; }
            public long SyncedLength { get; set; }
            public long SyncedWrite { get; set; }
        }

        internal sealed class Root
        {
            public string Path;
            public string File;
            public CloudFiles Connection;
            public Dictionary<string, Entry> Entries = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

            public static Root Load(string path, string file)
            {
                var r = new Root { Path = path, File = file };
                var entries = JsonSerializer.Deserialize<Dictionary<string, Entry>>(System.IO.File.ReadAllText(file));
                foreach (var e in entries) r.Entries[e.Key] = e.Value;
                return r;
            }

            public void Save()
            {
                System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Entries));
            }

            private string Key(string full) => System.IO.Path.GetRelativePath(Path, full);

            public Entry Find(string full) => Entries.TryGetValue(Key(full), out var e) ? e : null;

            public Entry Entry(string full, bool create)
            {
                var key = Key(full);
                if (!Entries.TryGetValue(key, out var e) && create) Entries[key] = e = new Entry();
                return e;
            }

            public void Remove(string full)
            {
                var key = Key(full);
                Entries.Remove(key);
                var prefix = key + System.IO.Path.DirectorySeparatorChar;
                foreach (var k in new List<string>(Entries.Keys))
                {
                    if (k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) Entries.Remove(k);
                }
            }

            public void Synced(string full, Entry e)
            {
                if (e.Dir || !System.IO.File.Exists(full)) return;
                var info = new FileInfo(full);
                e.SyncedLength = info.Length;
                e.SyncedWrite = info.LastWriteTimeUtc.Ticks;
            }

            /// <summary>
            /// Gives -1 when the file matches its snapshot, otherwise its current length: a 10-byte
            /// file synced at 8 bytes gives 10.
            /// </summary>
            public long Modified(string full, Entry e)
            {
                if (e.Dir || e.Partial || !System.IO.File.Exists(full)) return -1;
                var info = new FileInfo(full);
                return info.Length != e.SyncedLength || info.LastWriteTimeUtc.Ticks != e.SyncedWrite ? info.Length : -1;
            }
        }
    }
}
