/*
 * Declares an empty factory interface, which has no members to call.
 */
namespace ch.renrinix.mountainduck.windows.ViewModels.Factories
{
    public interface IPreferencesViewModelFactory
    {
    }
}
