// Stand-in for Liferay Nativity (what a context menu entry does when chosen).
namespace com.liferay.nativity.modules.contextmenu.model
{
    public abstract class ContextMenuAction
    {
        public abstract void onSelection(string[] paths);
    }
}
