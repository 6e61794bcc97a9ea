// The host key prompt the preferences name as the factory's host key callback.
namespace ch.renrinix.mountainduck.windows.Controller
{
    public class HostKeyController
    {
    }
}
