// Stand-in for the ch.cyberduck core library: the storage classes of files.
namespace ch.cyberduck.core.features
{
    public interface Redundancy
    {
        java.util.List getClasses();

        string getClass(Path file);

        void setClass(Path file, string storageClass);
    }
}
