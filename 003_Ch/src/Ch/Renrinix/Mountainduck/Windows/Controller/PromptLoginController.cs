/*
 * Shows login and warning dialogs for connections, adding LoginCallback on top of the password
 * prompt it inherits. prompt must show its WPF window on the UI thread, so when called from
 * elsewhere it re-invokes itself through Dispatcher.Invoke and blocks. The dialog's view model
 * gets a wrapper around a Credentials object, and that same object is returned on accept, while
 * cancelling throws LoginCanceledException. warn shows a task dialog with continue and disconnect
 * command links, a help link, and an optional "don't show again" box that sets the named
 * preference.
 */
using Ch.Cyberduck.Core;
using Ch.Cyberduck.Core.Native;
using Ch.Cyberduck.Core.Refresh;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Interop;
using ch.renrinix.mountainduck.windows.ViewModels;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using java.util.concurrent;
using Microsoft.Extensions.DependencyInjection;
using Splat;
using org.apache.logging.log4j;
using System;
using System.Windows;
using System.Windows.Interop;
using Unit = System.Reactive.Unit;
using ReactiveUI;
using Ch.Cyberduck.Core.TaskDialog;
using Windows.Win32;
using TaskDialog = Ch.Cyberduck.Core.TaskDialog.TaskDialog;
using static Ch.Cyberduck.Core.TaskDialog.TaskDialog;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class PromptLoginController : PromptPasswordController, LoginCallback
    {
        private static readonly Logger Log = LogManager.getLogger("PromptLoginController");

        private readonly Images images;

        public PromptLoginController() : base()
        {
            // Images are resolved once, at construction, from the Splat locator.
            images = Locator.Current.GetService<Images>();
        }

        public void @await(CountDownLatch signal, Host bookmark, string title, string message)
        {
            Dialogs.AwaitBackgroundAction(signal, bookmark, title, message, images.Get("application"));
        }

        public Credentials prompt(Host host, string username, string title, string reason, LoginOptions loginOptions)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                // The returned object is the one handed to the wrapper, so it carries whatever the
                // dialog wrote to it. The username is pre-filled.
                var credentials = new Credentials(username);
                // Each prompt gets its own DI scope, so scoped services resolved for this dialog
                // are disposed when it closes.
                using (var scope = Locator.Current.GetService<IServiceScopeFactory>().CreateScope())
                {
                    var serviceProvider = scope.ServiceProvider;
                    var viewModel = serviceProvider.GetRequiredService<ViewModels.Factories.ILoginViewModelFactory>()
                        .Create(serviceProvider.GetRequiredService<IProtocolsService>().Find(host.getProtocol()), 
                            serviceProvider.GetRequiredService<ViewModels.Factories.IBookmarkViewModelFactory>().CreateCredentialsWrapper(credentials),
                            new LoginOptionsWrapper(loginOptions));
                    // The heading is formed as the localized title, " - ", and then the bookmark's
                    // display name.
                    viewModel.Title = CredentialsStrings.Localize(title) + " - " + BookmarkNameProvider.toString(host);
                    viewModel.Message = CredentialsStrings.Localize(reason);

                    var view = ViewLocator.Current.ResolveView(viewModel);
                    view.ViewModel = viewModel;

                    var result = ((Window)view).ShowDialog();
                    // Anything other than true, including null from a window closed without a
                    // result, counts as cancellation.
                    if (result != true)
                    {
                        throw new LoginCanceledException();
                    }

                    return credentials;
                }
            }

            // Invoke blocks until the UI-thread call returns and rethrows its exceptions, so a
            // LoginCanceledException reaches the caller.
            return Application.Current.Dispatcher.Invoke(() => prompt(host, username, title, reason, loginOptions));
        }

        /// <summary>
        /// Returns the given file unchanged without showing any picker.
        /// </summary>
        public Local select(Local l)
        {
            return l;
        }

        public void warn(Host host, string title, string message, string continueButton, string disconnectButton,
            string preference)
        {
            var dialog = App.GetInstance<IDialogService>();
            var heading = CredentialsStrings.Localize(title) + " - " + BookmarkNameProvider.toString(host);
            var buttons = new[] {continueButton, disconnectButton};
            // The verification checkbox appears only when a preference name is given.
            var verificationText = Utils.IsNotBlank(preference) ? CredentialsStrings.DontShowAgain : null;
            // The help URL for the host's protocol is wrapped in an anchor for the footer, and the
            // callback below opens it when clicked.
            var help = "<a href=\"" + ProviderHelpServiceFactory.get().help(host.getProtocol())
                       + "\">" + MainStrings.Help + "</a>";

            // The continue and disconnect labels are passed as command links in that order, which
            // the button check below relies on.
            var result = dialog.Show(default, allowDialogCancellation:false, title: title, TaskDialogIcon.Error,  heading,  message,
                null, false, default(Windows.Win32.UI.Controls.TASKDIALOG_COMMON_BUTTON_FLAGS), null, null, buttons,
                false, false, TaskDialogIcon.Blank, help, false, verificationText, false,
                (sender, e) =>
                {
                    if (e is TaskDialogHyperlinkClickedEventArgs args)
                    {
                        args.Open();
                        return true;
                    }

                    return false;
                }, false);            
            // The preference is stored even if the user then chooses disconnect, because this
            // check runs before the button test.
            if (result.VerificationChecked == true)
            {
                App.GetInstance<ch.cyberduck.core.preferences.Preferences>().setProperty(preference, true);
            }
            // Result 1 is the second command link, disconnect, which aborts the login. Any other
            // result returns normally, so the connection continues.
            if ((int) result.Button == 1)
            {
                throw new LoginCanceledException();
            }
        }
    }
}
