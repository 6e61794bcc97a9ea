// Stand-in for the core library's Windows editor factory, named by factory.editorfactory.class (no line asks it).
namespace Ch.Cyberduck.Core.Editor
{
    public class SystemWatchEditorFactory
    {
    }
}
