// Stand-in for Liferay Nativity (the file icon module on a control: while file icons are enabled, the shell's requests for a path's icon go to the registered callback).
using com.liferay.nativity.control;

namespace com.liferay.nativity.modules.fileicon
{
    public class FileIconControl : FileIconControlCallback
    {
        private readonly FileIconControlCallback callback;
        private bool enabled;

        public FileIconControl(NativityControl control, FileIconControlCallback callback)
        {
            this.callback = callback;
        }

        public void enableFileIcons() => enabled = true;

        public int getIconForFile(string path) => enabled ? callback.getIconForFile(path) : -1;
    }
}
