using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.local;
using ch.cyberduck.core.threading;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Opens the bookmark's session, mounts a filesystem at the bookmark's default path, registers it
    /// and reveals the mount point. A failure goes to the alert callback: Try Again connects the
    /// bookmark anew, otherwise it stays unmounted.
    /// </summary>
    public class FilesystemMountBackgroundAction : BackgroundAction
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(FilesystemMountBackgroundAction).FullName);

        private readonly Controller controller;
        private readonly Filesystem fs;
        private readonly RevealService reveal;
        private readonly AlertCallback alert;
        private readonly ConnectCallback connect;

        public FilesystemMountBackgroundAction(Controller controller, Filesystem fs, RevealService reveal, AlertCallback alert, ConnectCallback connect)
        {
            this.controller = controller;
            this.fs = fs;
            this.reveal = reveal;
            this.alert = alert;
            this.connect = connect;
        }

        public object call()
        {
            var host = fs.getHost();
            controller.message($"Mounting {BookmarkNameProvider.toString(host)}");
            var workdir = new Path(string.IsNullOrEmpty(host.getDefaultPath()) ? "/" : host.getDefaultPath(),
                java.util.EnumSet.of(AbstractPath.Type.directory));
            var mounting = false;
            try
            {
                // The session is opened before anything is mounted: a login prompt or a remote that
                // is gone comes up here.
                fs.getPool().release(fs.getPool().borrow());
                mounting = true;
                var mountpoint = fs.setup().mount(workdir);
                FilesystemMountRegistry.get().add(fs);
                reveal.reveal(mountpoint, true);
                return mountpoint;
            }
            catch (BackgroundException e)
            {
                if (mounting)
                {
                    try
                    {
                        fs.unmount();
                    }
                    catch (global::System.Exception failure)
                    {
                        Log.warn($"Failure unmounting {BookmarkNameProvider.toString(host)} after failed mount", failure);
                    }
                }
                if (alert.alert(host, e, new java.lang.StringBuilder()))
                {
                    connect.connect(host, reveal);
                }
                return null;
            }
        }
    }
}
