// Stand-in for the Java runtime (java.lang.CharSequence).
namespace java.lang
{
    public interface CharSequence
    {
    }
}
