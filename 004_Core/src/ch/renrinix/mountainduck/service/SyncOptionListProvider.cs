namespace ch.renrinix.mountainduck.service
{
    /// <summary>
    /// The sync modes a bookmark can choose from.
    /// </summary>
    public class SyncOptionListProvider
    {
    }
}
