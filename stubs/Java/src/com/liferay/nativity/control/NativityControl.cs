// Stand-in for Liferay Nativity (NativityControl: the link to the Explorer shell extension that shows file states).
namespace com.liferay.nativity.control
{
    public abstract class NativityControl
    {
        public abstract bool connect();

        public abstract bool disconnect();

        public abstract void refreshFiles(string[] paths);
    }
}
