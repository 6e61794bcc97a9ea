// Stand-in for Liferay Nativity (an Explorer context menu entry: title, icon and the action run on selection).
namespace com.liferay.nativity.modules.contextmenu.model
{
    public class ContextMenuItem
    {
        private readonly string title;
        private string iconPath;
        private ContextMenuAction action;

        public ContextMenuItem(string title)
        {
            this.title = title;
        }

        public string getTitle() => title;

        public string getIconPath() => iconPath;

        public void setIconPath(string iconPath) => this.iconPath = iconPath;

        public ContextMenuAction getContextMenuAction() => action;

        public void setContextMenuAction(ContextMenuAction action) => this.action = action;
    }
}
