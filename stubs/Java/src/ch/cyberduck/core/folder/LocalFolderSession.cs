// Stand-in for the remote storage: a session that lists, reads, writes, moves and deletes in the local folder of its bookmark,
// shares an item (a file or folder to download, a folder to upload into) by its file: URL, and finds its home in the bookmark's default path.
using System;
using System.IO;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using java.util;

namespace ch.cyberduck.core.folder
{
    public class LocalFolderSession : Session, ListService, AttributesFinder, Read, Write, features.Directory, Touch, Delete, Move, Timestamp, Quota, Share, Home
    {
        private bool connected;

        public LocalFolderSession(Host host) : base(host)
        {
        }

        public override bool isConnected() => connected;

        public override void open()
        {
            if (!System.IO.Directory.Exists(host.getHostname()))
            {
                throw new NotfoundException("Folder " + host.getHostname() + " not found");
            }
            connected = true;
        }

        public override void close() => connected = false;

        public override object getFeature(java.lang.Class type) => type.Type.IsInstanceOfType(this) ? this : type.Type == typeof(UrlProvider) ? new DefaultUrlProvider(host) : null;

        private string ToLocal(Path file)
        {
            if (!connected)
            {
                throw new ConnectionCanceledException("Not connected");
            }
            var relative = file.getAbsolute().TrimStart('/').Replace('/', System.IO.Path.DirectorySeparatorChar);
            return System.IO.Path.Combine(host.getHostname(), relative);
        }

        private static T Map<T>(Path file, Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw Map(file, e);
            }
        }

        private static BackgroundException Map(Path file, Exception e) => e switch
        {
            FileNotFoundException or DirectoryNotFoundException => new NotfoundException(file.getAbsolute(), e),
            UnauthorizedAccessException => new AccessDeniedException(file.getAbsolute(), e),
            _ when e.HResult == unchecked((int)0x80070020) || e.HResult == unchecked((int)0x80070021) => new LockedException(file.getAbsolute(), e),
            _ when e.HResult == unchecked((int)0x80070070) || e.HResult == unchecked((int)0x80070027) || (!OperatingSystem.IsWindows() && e.HResult == 28) => new QuotaException(file.getAbsolute(), e),
            _ => new BackgroundException(file.getAbsolute(), e)
        };

        public java.util.List list(Path directory) => Map(directory, () =>
        {
            var children = new ArrayList();
            foreach (var entry in new DirectoryInfo(ToLocal(directory)).EnumerateFileSystemInfos())
            {
                var type = entry is DirectoryInfo ? AbstractPath.Type.directory : AbstractPath.Type.file;
                children.add(new Path(directory, entry.Name, EnumSet.of(type)).withAttributes(ToAttributes(entry)));
            }
            return (java.util.List)children;
        });

        public PathAttributes find(Path file) => Map(file, () =>
        {
            var local = ToLocal(file);
            FileSystemInfo info = System.IO.Directory.Exists(local) ? new DirectoryInfo(local) : new FileInfo(local);
            if (!info.Exists)
            {
                throw new NotfoundException(file.getAbsolute());
            }
            return ToAttributes(info);
        });

        private static PathAttributes ToAttributes(FileSystemInfo info) => new PathAttributes()
            .setSize(info is FileInfo f ? f.Length : -1)
            .setModificationDate(new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeMilliseconds())
            .setCreationDate(new DateTimeOffset(info.CreationTimeUtc).ToUnixTimeMilliseconds())
            .setAccessedDate(new DateTimeOffset(info.LastAccessTimeUtc).ToUnixTimeMilliseconds())
            .setPermission(new Permission(info.Attributes.HasFlag(FileAttributes.ReadOnly) ? 292 : Permission.DEFAULT));

        public Stream read(Path file) => Map(file, () => (Stream)new RemoteStream(file, ToLocal(file), FileMode.Open, FileAccess.Read));

        public Stream write(Path file) => Map(file, () => (Stream)new RemoteStream(file, ToLocal(file), FileMode.OpenOrCreate, FileAccess.Write));

        public Path mkdir(Path folder) => Map(folder, () =>
        {
            System.IO.Directory.CreateDirectory(ToLocal(folder));
            return folder.withAttributes(find(folder));
        });

        public Path touch(Path file) => Map(file, () =>
        {
            using (new FileStream(ToLocal(file), FileMode.CreateNew, FileAccess.Write))
            {
            }
            return file.withAttributes(find(file));
        });

        public void delete(java.util.List files)
        {
            foreach (Path file in files)
            {
                Map(file, () =>
                {
                    var local = ToLocal(file);
                    if (System.IO.Directory.Exists(local))
                    {
                        System.IO.Directory.Delete(local, true);
                    }
                    else if (File.Exists(local))
                    {
                        File.Delete(local);
                    }
                    else
                    {
                        throw new NotfoundException(file.getAbsolute());
                    }
                    return true;
                });
            }
        }

        public Path move(Path file, Path renamed) => Map(file, () =>
        {
            var source = ToLocal(file);
            if (System.IO.Directory.Exists(source))
            {
                System.IO.Directory.Move(source, ToLocal(renamed));
            }
            else
            {
                File.Move(source, ToLocal(renamed), true);
            }
            return renamed.withAttributes(find(renamed));
        });

        public void setTimestamp(Path file, long modified) => Map(file, () =>
        {
            var local = ToLocal(file);
            var time = DateTimeOffset.FromUnixTimeMilliseconds(modified).UtcDateTime;
            if (System.IO.Directory.Exists(local))
            {
                System.IO.Directory.SetLastWriteTimeUtc(local, time);
            }
            else
            {
                File.SetLastWriteTimeUtc(local, time);
            }
            return true;
        });

        public bool isSupported(Path file, Share.Type type) => type == Share.Type.download || file.isDirectory();

        public virtual DescriptiveUrl toDownloadUrl(Path file, object options, PasswordCallback callback) => Link(file);

        public virtual DescriptiveUrl toUploadUrl(Path file, object options, PasswordCallback callback) => Link(file);

        private DescriptiveUrl Link(Path file)
        {
            find(file);
            return new DescriptiveUrl(new Uri(System.IO.Path.GetFullPath(ToLocal(file))).AbsoluteUri, DescriptiveUrl.Type.provider);
        }

        public Path find() => new Path(string.IsNullOrWhiteSpace(host.getDefaultPath()) ? "/" : host.getDefaultPath(), EnumSet.of(AbstractPath.Type.directory));

        public Quota.Space get()
        {
            // Used and available are those of the whole drive holding the folder, not of an
            // account on a server.
            var drive = new DriveInfo(System.IO.Path.GetFullPath(host.getHostname()));
            return new Quota.Space(java.lang.Long.valueOf(drive.TotalSize - drive.AvailableFreeSpace), java.lang.Long.valueOf(drive.AvailableFreeSpace));
        }

        private sealed class RemoteStream : FileStream
        {
            private readonly Path file;

            public RemoteStream(Path file, string path, FileMode mode, FileAccess access) : base(path, mode, access, FileShare.ReadWrite | FileShare.Delete, 1)
            {
                this.file = file;
            }

            public override int Read(Span<byte> buffer)
            {
                try
                {
                    return base.Read(buffer);
                }
                catch (IOException e)
                {
                    throw Map(file, e);
                }
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                try
                {
                    base.Write(buffer, offset, count);
                }
                catch (IOException e)
                {
                    throw Map(file, e);
                }
            }
        }
    }
}
