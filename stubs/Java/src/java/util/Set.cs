// Stand-in for the Java runtime (java.util.Set).
namespace java.util
{
    public interface Set : Collection
    {
    }
}
