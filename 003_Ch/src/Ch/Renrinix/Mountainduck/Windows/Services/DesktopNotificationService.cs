/*
 * Supplies the application's AUMID constant to the shared desktop notification base class.
 */
using Ch.Cyberduck.Core.Notifications;

namespace ch.renrinix.mountainduck.windows.Services
{
    public class DesktopNotificationService: AbstractDesktopNotificationService
    {
        protected override string AumID => Properties.Const.AUMID;
    }
}
