// Stand-in for the core library's native dialogs (no UI here: the wait dialog is never shown, the caller waits for the background action's signal as behind it).
using System;
using System.Windows.Media;
using ch.cyberduck.core;
using java.util.concurrent;

namespace Ch.Cyberduck.Core.Native
{
    public static class Dialogs
    {
        public static void AwaitBackgroundAction(CountDownLatch signal, Host bookmark, string title, string message, ImageSource image)
        {
            Console.Error.WriteLine($"{title}: {message}");
            signal.await();
        }
    }
}
