// Stand-in for Liferay Nativity (asked for the overlay icon id of a path; -1 for no icon).
namespace com.liferay.nativity.modules.fileicon
{
    public interface FileIconControlCallback
    {
        int getIconForFile(string path);
    }
}
