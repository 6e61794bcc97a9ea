// Stand-in for the core library's WPF layer: its icon cache, registered by the program (no line asks it for an icon).
namespace Ch.Cyberduck.Core.Refresh.Services
{
    public class IconCache
    {
    }
}
