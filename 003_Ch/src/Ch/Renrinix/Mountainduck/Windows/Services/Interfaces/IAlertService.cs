/*
 * Contract for reporting a failed background operation on a host along with its log text; the
 * second overload adds an owner value.
 */
namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface IAlertService
    {
        bool Alert(ch.cyberduck.core.Host host, ch.cyberduck.core.exception.BackgroundException failure, java.lang.StringBuilder log);
        
        bool Alert(ch.cyberduck.core.Host host, ch.cyberduck.core.exception.BackgroundException failure, java.lang.StringBuilder log, nint owner);
    }
}
