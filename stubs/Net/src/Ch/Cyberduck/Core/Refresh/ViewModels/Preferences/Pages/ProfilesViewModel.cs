// Stand-in for the core library's WPF layer: the view model of the connection profiles page, registered by the program (no line reads it).
using ReactiveUI;

namespace Ch.Cyberduck.Core.Refresh.ViewModels.Preferences.Pages
{
    public class ProfilesViewModel : ReactiveObject
    {
    }
}
