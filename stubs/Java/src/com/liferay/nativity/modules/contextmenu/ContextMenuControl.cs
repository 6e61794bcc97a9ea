// Stand-in for Liferay Nativity (the context menu module on a control: the shell's requests for menu items go to the registered callback).
using com.liferay.nativity.control;

namespace com.liferay.nativity.modules.contextmenu
{
    public class ContextMenuControl : ContextMenuControlCallback
    {
        private readonly ContextMenuControlCallback callback;

        public ContextMenuControl(NativityControl control, ContextMenuControlCallback callback)
        {
            this.callback = callback;
        }

        public java.util.List getContextMenuItems(string[] paths) => callback.getContextMenuItems(paths);
    }
}
