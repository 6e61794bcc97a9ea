/*
 * Opens the about window on execution, reusing the application's open instance if there is one and
 * creating it otherwise; the command can always execute.
 */
namespace ch.renrinix.mountainduck.windows;

using System;
using System.Linq;
using System.Windows.Input;

public class AboutWindowCommand : ICommand
{
    public event System.EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter)
    {
        return true;
    }

    public void Execute(object parameter)
    {
        var windows = System.Windows.Application.Current.Windows;
        // Throws if two are open.
        var objAboutWindow = windows.OfType<Views.AboutWindow>().SingleOrDefault();

        if (objAboutWindow == null)
        {
            objAboutWindow = new ();
        }

        objAboutWindow.Show();
    }
}
