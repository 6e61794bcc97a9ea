/*
 * Asks the user once whether changes apply recursively, then gives that same answer for every
 * later directory.
 */
using System.Windows;
using ch.cyberduck.core;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.windows.i18n;

namespace ch.renrinix.mountainduck.windows.Interop.Callbacks
{
    public class DialogRecursiveCallback : RecursiveCallback
    {
        private readonly Window window;
        private bool? answer;

        public DialogRecursiveCallback(Window window)
        {
            this.window = window;
        }

        public bool recurse(Path directory, object value)
        {
            if (answer == null)
            {
                var text = Strings.Localize("Apply changes recursively to the contents of {0}?", directory.getName());
                // Invoke runs the message box on the window's UI thread and blocks the calling
                // thread until it is answered; only Yes counts as true.
                answer = window.Dispatcher.Invoke(() => MessageBox.Show(window, text, directory.getName(), MessageBoxButton.YesNo)) == MessageBoxResult.Yes;
            }
            return answer.Value;
        }
    }
}
