/*
 * An always-enabled command that opens the provider's help page in the browser.
 */
using System;
using System.Windows.Input;
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.windows
{
    public class HelpCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => BrowserLauncherFactory.get().open(ProviderHelpServiceFactory.get().help());
    }
}
