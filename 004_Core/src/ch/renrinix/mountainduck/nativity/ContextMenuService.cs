namespace ch.renrinix.mountainduck.nativity
{
    /// <summary>
    /// The Explorer context menu entries on files of mounted filesystems.
    /// </summary>
    public class ContextMenuService
    {
    }
}
