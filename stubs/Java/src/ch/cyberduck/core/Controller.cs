// Stand-in for the ch.cyberduck core library (Controller: the UI side that runs background work).
namespace ch.cyberduck.core
{
    public interface Controller : ProgressListener, threading.BackgroundActionListener, TranscriptListener
    {
        java.util.concurrent.Future background(threading.BackgroundAction action);
    }
}
