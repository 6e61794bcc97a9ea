/*
 * Background action: unmount runs first and registry removal sits in a finally block, so the
 * filesystem leaves the registry even when unmount throws, firing unmounted to listeners if it is
 * still the registered instance. The callback's done runs only after a successful unmount; on
 * failure the exception propagates and done is skipped.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.threading;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Unmounts a filesystem, removes it from the registry and tells the callback.
    /// </summary>
    public class FilesystemUnmountBackgroundAction : BackgroundAction
    {
        private readonly Controller controller;
        private readonly Filesystem fs;
        private readonly Callback callback;

        public FilesystemUnmountBackgroundAction(Controller controller, Filesystem fs, Callback callback)
        {
            this.controller = controller;
            this.fs = fs;
            this.callback = callback;
        }

        public object call()
        {
            controller.message($"Disconnecting {BookmarkNameProvider.toString(fs.getHost())}");
            try
            {
                fs.unmount();
            }
            finally
            {
                FilesystemMountRegistry.get().remove(fs);
            }
            callback.done(fs);
            return fs;
        }

        public interface Callback
        {
            void done(Filesystem fs);
        }
    }
}
