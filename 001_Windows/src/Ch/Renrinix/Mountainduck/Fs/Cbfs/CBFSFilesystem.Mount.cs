using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using Path = ch.cyberduck.core.Path;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs
{
    public partial class CBFSFilesystem
    {
        private const int MountTimeout = 0;

        /// <summary>
        /// Sets the driver up with the handlers, creates the storage and its media, then puts it on
        /// a drive letter and opens the operations on the workdir.
        /// </summary>
        public Local mount(Path workdir, Filesystem.Options options)
        {
            this.workdir = workdir;
            ((Filesystem)this).setup();
            RegisterCbfsHandler(_fs);
            _fs.CreateStorage();
            _fs.MountMedia(MountTimeout);
            mountpoint = diskletter.borrow(bookmark, workdir);
            _fs.AddMountingPoint(mountpoint.getAbsolute(), 0, 0);
            operations.open(workdir, mountpoint);
            reachability.start();
            return mountpoint;
        }

        private ref partial struct LocalDisposable<T>
        {
            [UnscopedRef]
            public readonly ref T Disposable => ref Unsafe.AsRef(in disposable);
        }
    }
}
