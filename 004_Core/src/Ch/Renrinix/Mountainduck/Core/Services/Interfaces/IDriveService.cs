// Hides or shows drive letters in Explorer.
namespace Ch.Renrinix.Mountainduck.Core.Services.Interfaces
{
    public interface IDriveService
    {
        void Filter(char letter, bool hide);
    }
}
