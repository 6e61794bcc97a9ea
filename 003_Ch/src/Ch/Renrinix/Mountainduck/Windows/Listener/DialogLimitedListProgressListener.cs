/*
 * Subclass of LimitedListProgressListener adding no behaviour; the constructor passes the delegate
 * listener straight to the base.
 */
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.windows.Listener
{
    public class DialogLimitedListProgressListener : LimitedListProgressListener
    {
        public DialogLimitedListProgressListener(ProgressListener @delegate) : base(@delegate)
        {
        }
    }
}
