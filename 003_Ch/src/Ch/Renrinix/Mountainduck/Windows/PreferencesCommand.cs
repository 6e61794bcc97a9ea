/*
 * Opens the preferences window, reusing one already open in the application or else resolving a
 * new one from the service locator, then brings it to the front.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Splat;
using ch.renrinix.mountainduck.windows.Views;

namespace ch.renrinix.mountainduck.windows
{
    public class PreferencesCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            var window = System.Windows.Application.Current.Windows.OfType<PreferencesWindow>().FirstOrDefault()
                         ?? Locator.Current.GetService<PreferencesWindow>();
            window.Show();
            window.Activate();
        }
    }
}
