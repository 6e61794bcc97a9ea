// Stand-in for the Java runtime (java.lang.Object, for values that callers cast to it and print with toString()).
namespace java.lang
{
    public class Object
    {
        public virtual string toString() => ToString();
    }
}
