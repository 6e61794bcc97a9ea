// Stand-in for the core library's Windows local services: the trash feature named by factory.trash.class (no line trashes through it).
namespace Ch.Cyberduck.Core.Local
{
    public class RecycleLocalTrashFeature
    {
    }
}
