// Stand-in for Liferay Nativity on Windows (no shell extension here: connect only marks the link open; a refresh asks Explorer to update the items).
using System.Runtime.InteropServices;

namespace com.liferay.nativity.control.win
{
    public class WindowsNativityControlImpl : NativityControl
    {
        private const int SHCNE_UPDATEITEM = 0x2000;
        private const uint SHCNF_PATHW = 0x0005;

        private bool connected;

        public override bool connect() => connected = true;

        public override bool disconnect()
        {
            connected = false;
            return true;
        }

        public override void refreshFiles(string[] paths)
        {
            if (!connected) {
                return;
            }
            foreach (var path in paths) {
                SHChangeNotify(SHCNE_UPDATEITEM, SHCNF_PATHW, path, null);
            }
        }

        [DllImport("SHELL32.dll", CharSet = CharSet.Unicode)]
        private static extern void SHChangeNotify(int wEventId, uint uFlags, string dwItem1, string dwItem2);
    }
}
