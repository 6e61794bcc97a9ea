// Stand-in for the ch.cyberduck core library (DefaultPathAttributes: attributes with nothing known yet).
namespace ch.cyberduck.core
{
    public class DefaultPathAttributes : PathAttributes
    {
    }
}
