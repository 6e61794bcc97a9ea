namespace ch.renrinix.mountainduck.service
{
    /// <summary>
    /// The sync modes a bookmark can choose from.
    /// </summary>
    public class SyncOptionListProvider
    {
        private readonly ch.renrinix.mountainduck.fs.ConnectMode[] modes =
            { ch.renrinix.mountainduck.fs.ConnectMode.online, ch.renrinix.mountainduck.fs.ConnectMode.integrated, ch.renrinix.mountainduck.fs.ConnectMode.selective };

        public bool HasMode(ch.renrinix.mountainduck.fs.ConnectMode mode) => System.Array.IndexOf(modes, mode) >= 0;
    }
}
