/*
 * History contract: a Load step plus menu items supplied through IMenu.
 */
namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface IHistoryService : IMenu
    {
        void Load();
    }
}
