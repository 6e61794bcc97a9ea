/*
 * Contract for giving a service a window object, typed only as object.
 */
namespace ch.renrinix.mountainduck.service
{
    public interface WindowAwareService
    {
        void withWindow(object window);
    }
}
