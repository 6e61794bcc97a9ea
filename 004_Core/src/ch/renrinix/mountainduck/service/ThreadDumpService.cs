/*
 * Contract with a single parameterless dump operation that returns nothing.
 */
namespace ch.renrinix.mountainduck.service
{
    public interface ThreadDumpService
    {
        void dump();
    }
}
