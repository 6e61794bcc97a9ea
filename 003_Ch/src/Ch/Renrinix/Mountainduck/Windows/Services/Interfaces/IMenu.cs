using System.Collections;

namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    /// <summary>
    /// Source of menu items for any service that adds entries to the tray menu.
    /// </summary>
    public interface IMenu
    {
        /// <summary>
        /// Returns a possibly empty collection of Items to display in the context menu. If the count of the collection
        /// updates during menu display, the menu will immediately update. CollectionChanged does not need to be
        /// triggered. There should not be separators at the beginning or end of the menu.
        /// </summary>
        IEnumerable Menu();
        
        /// <summary>
        /// Called when the system determines the menu should be updated.
        /// </summary>
        void UpdateMenu();
    }
}
