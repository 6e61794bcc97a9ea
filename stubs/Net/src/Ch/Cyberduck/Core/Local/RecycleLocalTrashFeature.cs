// Stand-in for the core library's Windows local services: moves a local file or folder to the Recycle Bin.
using Microsoft.VisualBasic.FileIO;
using ch.cyberduck.core.local;

namespace Ch.Cyberduck.Core.Local
{
    public class RecycleLocalTrashFeature : LocalTrashFactory.Trash
    {
        public void trash(ch.cyberduck.core.Local file)
        {
            if (file.isDirectory()) {
                FileSystem.DeleteDirectory(file.getAbsolute(), UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
            } else if (file.exists()) {
                FileSystem.DeleteFile(file.getAbsolute(), UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
            }
        }
    }
}
