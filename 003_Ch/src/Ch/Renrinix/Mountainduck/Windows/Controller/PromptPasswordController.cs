/*
 * Prompts for a password on the UI thread and returns VaultCredentials. prompt builds the view
 * model, runs PromptWindow on the main-thread scheduler and blocks until the window closes, and
 * any result other than true throws LoginCanceledException. close lets other code supply the
 * password: the input goes through an Interaction handled on the main thread, which sets the
 * password and closes the window as accepted. Available is raised once the window has loaded.
 */
using Ch.Cyberduck.Core.TaskDialog;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.vault;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.ViewModels;
using ch.renrinix.mountainduck.windows.Views;
using ReactiveUI;
using ReactiveMarbles.ObservableEvents;
using System;
using System.Reactive.Linq;
using System.Windows;
using Unit = System.Reactive.Unit;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class PromptPasswordController : PasswordCallback
    {
        /// <summary>
        /// Bound to the main-thread scheduler so that Close touches the window on the thread that
        /// owns it.
        /// </summary>
        private readonly Interaction<string, Unit> closeAction = new Interaction<string, Unit>(RxApp.MainThreadScheduler);

        /// <summary>
        /// context and window hold the current prompt's state so that Close can reach them.
        /// </summary>
        private PromptPasswordViewModel context;

        public event EventHandler Available;

        public PromptPasswordController()
        {
            closeAction.RegisterHandler(Close);
        }

        private Window window;

        public void close(String input)
        {
            // Blocks the caller until the main-thread handler has run.
            closeAction.Handle(input).Wait();
        }

        public Credentials prompt(Host host, String title, String reason, LoginOptions options)
        {
            var credentials = new VaultCredentials() {};
            var password = new PasswordWrapper(credentials);
            // The saved flag mirrors the keychain login option.
            credentials.setSaved(options.keychain());            
            context = new PromptPasswordViewModel(password, new LoginOptionsWrapper(options))
            {
                Title = title,
                Reason = reason,
            };
            var result = Observable.Start(PromptWindow, RxApp.MainThreadScheduler).Wait();
            if (result != true)
            {
                throw new LoginCanceledException();
            }

            // A skipped prompt yields an empty-string password rather than leaving it unset.
            if (context.Skipped)
            {
                credentials.setPassword(string.Empty);
            }
            return credentials;
        }

        private void Close(IInteractionContext<string, Unit> context)
        {
            context.SetOutput(Unit.Default);
            // Before any window exists, Close only completes the interaction.
            if (window is null)
            {
                return;
            }
            // Writing into the view model's password wrapper sets the password on the credentials
            // that prompt returns.
            this.context.Password.Password = context.Input;
            window.DialogResult = true;
            window.Close();
        }

        private void OnAvailable(RoutedEventArgs e)
        {
            Available?.Invoke(this, EventArgs.Empty);
        }

        private bool? PromptWindow()
        {
            window = new PromptPasswordWindow()
            {
                ViewModel = context,
            };
            // The Loaded subscription lasts only while the dialog is shown, so Available is raised
            // only for this window.
            using (window.Events().Loaded.Subscribe(OnAvailable))
            {
                context.Window = window;
                return window.ShowDialog();
            }
        }
    }
}
