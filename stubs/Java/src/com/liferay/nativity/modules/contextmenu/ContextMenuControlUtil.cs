// Stand-in for Liferay Nativity (registers a context menu callback with a control).
using com.liferay.nativity.control;

namespace com.liferay.nativity.modules.contextmenu
{
    public static class ContextMenuControlUtil
    {
        public static ContextMenuControl getContextMenuControl(NativityControl control, ContextMenuControlCallback callback) =>
            new ContextMenuControl(control, callback);
    }
}
