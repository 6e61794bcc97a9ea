// Stand-in for the dd-plist library (NSObject: a property list value).
namespace com.dd.plist
{
    public abstract class NSObject : java.lang.Object
    {
    }
}
