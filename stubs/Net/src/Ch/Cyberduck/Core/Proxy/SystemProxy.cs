// Stand-in for the core library's Windows proxy finder, named by factory.proxy.class (no line asks it).
namespace Ch.Cyberduck.Core.Proxy
{
    public class SystemProxy
    {
    }
}
