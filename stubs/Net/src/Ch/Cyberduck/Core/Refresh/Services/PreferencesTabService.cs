// Stand-in for the core library's WPF layer: the service behind the preferences window's tabs, registered by the program (no line asks it).
namespace Ch.Cyberduck.Core.Refresh.Services
{
    public class PreferencesTabService
    {
    }
}
