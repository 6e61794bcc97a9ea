// Stand-in for the ch.cyberduck core library (how bookmarks are grouped).
namespace ch.cyberduck.core
{
    public sealed class HostGroups : java.lang.Enum
    {
        public static readonly HostGroups LABELS = new HostGroups("LABELS", 0);

        private HostGroups(string name, int ordinal) : base(name, ordinal)
        {
        }
    }
}
