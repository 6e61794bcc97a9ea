/*
 * Login view exposing its ILoginController and a ShowDialog with a nullable result.
 */
using ch.renrinix.mountainduck.windows.Controller;

namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface ILoginView
    {
        ILoginController DataContext { get; }
        
        bool? ShowDialog();
    }
}
