/*
 * An always-enabled command that asks the registered application service to shut the application
 * down.
 */
using System;
using System.Windows.Input;
using Splat;
using ch.renrinix.mountainduck.windows.Services.Interfaces;

namespace ch.renrinix.mountainduck.windows
{
    public class ShutdownCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => Locator.Current.GetService<IAppService>().ShutdownApp();
    }
}
