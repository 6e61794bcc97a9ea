/*
 * Application-level actions: login item toggle, new bookmark, menu rebuild and shutdown.
 */
namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface IAppService
    {
        void ApplyLoginItem(bool enable);

        void NewBookmark();

        void RebuildMenu();
        
        void ShutdownApp();
    }
}
