// Stand-in for Liferay Nativity (registers a file icon callback with a control).
using com.liferay.nativity.control;

namespace com.liferay.nativity.modules.fileicon
{
    public static class FileIconControlUtil
    {
        public static FileIconControl getFileIconControl(NativityControl control, FileIconControlCallback callback) =>
            new FileIconControl(control, callback);
    }
}
