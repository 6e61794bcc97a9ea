// Stand-in for Liferay Nativity (asked for the Explorer context menu items of the selected paths).
namespace com.liferay.nativity.modules.contextmenu
{
    public interface ContextMenuControlCallback
    {
        java.util.List getContextMenuItems(string[] paths);
    }
}
