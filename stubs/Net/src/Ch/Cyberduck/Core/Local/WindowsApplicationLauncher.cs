// Stand-in for the core library's Windows local services: the application launcher named by factory.applicationlauncher.class (no line launches through it).
namespace Ch.Cyberduck.Core.Local
{
    public class WindowsApplicationLauncher
    {
    }
}
