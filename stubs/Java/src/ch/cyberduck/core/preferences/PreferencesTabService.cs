// Stand-in for the ch.cyberduck core library (the tabs of the preferences window).
namespace ch.cyberduck.core.preferences
{
    public class PreferencesTabService
    {
    }
}
