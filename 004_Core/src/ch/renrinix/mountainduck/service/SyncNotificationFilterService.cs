namespace ch.renrinix.mountainduck.service
{
    /// <summary>
    /// Decides which sync events are worth a notification.
    /// </summary>
    public class SyncNotificationFilterService
    {
    }
}
