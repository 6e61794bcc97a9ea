/*
 * An always-enabled command that opens, in the browser, the URL held in the website.buy
 * preference, read anew on each execution.
 */
using System;
using System.Windows.Input;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.windows
{
    public class ExtendQuotaCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => BrowserLauncherFactory.get().open(PreferencesFactory.get().getProperty("website.buy"));
    }
}
