// Stand-in for the ch.cyberduck core library: describes the kind of a file.
namespace ch.cyberduck.core
{
    public interface FileDescriptor
    {
        string getKind(Path file);
    }
}
