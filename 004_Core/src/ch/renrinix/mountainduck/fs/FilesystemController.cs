using ch.cyberduck.core;
using ch.cyberduck.core.threading;

namespace ch.renrinix.mountainduck.fs
{
    /// <summary>
    /// Runs mount and unmount actions through the application controller.
    /// </summary>
    public class FilesystemController
    {
        private readonly Controller controller;

        public FilesystemController(Controller controller)
        {
            this.controller = controller;
        }

        public java.util.concurrent.Future background(BackgroundAction action) => controller.background(action);
    }
}
