/*
 * Shows a connection failure as a task dialog and reports whether the user wants to retry. Every
 * overload here, including both lowercase alert entry points, ends in the four-argument Alert,
 * which fills in an empty transcript and no owner window where the caller gives none. That method
 * classifies the failure and builds the dialog text and buttons from the host and the failure. A
 * click callback records the user's choice in a local flag, and that flag becomes the return
 * value. Network and quota failures get a second button that runs reachability diagnostics or
 * opens provider help instead of retrying.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.Utilities;
using ch.renrinix.mountainduck.windows.ViewModels;
using Ch.Cyberduck.Core.TaskDialog;
using java.lang;
using Splat;
using static ch.renrinix.mountainduck.windows.i18n.AlertStrings;
using static ch.renrinix.mountainduck.windows.i18n.MainStrings;
using static ch.renrinix.mountainduck.windows.i18n.LocalizableStrings;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class AlertController : IAlertService, AlertCallback
    {
        private readonly ch.cyberduck.core.Controller controller;

        public AlertController(ch.cyberduck.core.Controller controller)
        {
            this.controller = controller;
        }

        public bool Alert(Host host, BackgroundException failure)
        {
            return Alert(host, failure, new StringBuilder());
        }

        public bool Alert(Host host, BackgroundException failure, StringBuilder log)
        {
            return Alert(host, failure, log, IntPtr.Zero);
        }

        /// <summary>
        /// Returns true only when the Try Again button was clicked. Cancelled failures return false
        /// before any dialog is shown, and closing with Cancel also leaves the result false.
        /// </summary>
        public bool Alert(Host host, BackgroundException failure, StringBuilder log, IntPtr owner)
        {
            var type = App.GetInstance<FailureDiagnostics>().determine(failure);
            if (type == FailureDiagnostics.Type.cancel)
            {
                return false;
            }

            string supportUrl = $"<a href=\"{ProviderHelpServiceFactory.get().help(host.getProtocol())}\">{Help}</a>";
            string target = BookmarkNameProvider.toString(host);
            string message = failure.getMessage() ?? Unknown;
            string details = failure.getDetail() ?? Unknown;
            // The transcript is shown only when the preference is on and the log has content.
            // Otherwise null is passed, so an empty transcript never appears in the dialog.
            string logText = PreferencesFactory.get().getBoolean("connection.alert.transcript.enable")
                                && log.length() > 0 ? log.toString() : null;
            string[] buttons;
            // The second button exists only for network and quota failures, so button 1 always
            // means that extra action.
            if (FailureDiagnostics.Type.network == type)
            {
                buttons = new[] { TryAgain, NetworkDiagnostics };
            }
            else if (FailureDiagnostics.Type.quota == type)
            {
                buttons = new[] { TryAgain, Help };
            }
            else
            {
                buttons = new[] { TryAgain };
            }

            // Written inside the click callback and read after Show returns, so the result
            // reflects whatever button was clicked before Show came back.
            bool tryAgain = false;
            Locator.Current.GetService<IDialogService>().Show(owner, true,
                target,
                Ch.Cyberduck.Core.TaskDialog.TaskDialogIcon.None,
                message, details, logText, false,
                Windows.Win32.UI.Controls.TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_CANCEL_BUTTON,
                null, null,
                buttons, false, false, Ch.Cyberduck.Core.TaskDialog.TaskDialogIcon.None,
                supportUrl, false, null, false, (s, e) =>
                {
                    switch (e)
                    {
                        // Hyperlink clicks open the help link and return true. Every other event
                        // falls through to return false.
                        case Ch.Cyberduck.Core.TaskDialog.TaskDialogHyperlinkClickedEventArgs args:
                            args.Open();
                            return true;
                        case Ch.Cyberduck.Core.TaskDialog.TaskDialogButtonClickedEventArgs click:
                            switch (click.ButtonId)
                            {
                                // Custom buttons are numbered from 0 in array order: 0 is Try
                                // Again, 1 the second button.
                                case 0:
                                    tryAgain = true;
                                    break;
                                case 1:
                                    if (FailureDiagnostics.Type.network == type)
                                    {
                                        ch.cyberduck.core.diagnostics.ReachabilityDiagnosticsFactory.get().diagnose(host);
                                    }
                                    if (FailureDiagnostics.Type.quota == type)
                                    {
                                        BrowserLauncherFactory.get().open(new DefaultProviderHelpService().help(host.getProtocol()));
                                    }
                                    // Choosing the extra action never counts as a retry, so the
                                    // caller gets false even after diagnostics or help were
                                    // opened.
                                    tryAgain = false;
                                    break;
                            }
                            break;
                    }
                    return false;
                }, false);

            return tryAgain;
        }

        /// <summary>
        /// Explicit implementation for the core callback interface. It shows the dialog without an
        /// owner window.
        /// </summary>
        bool AlertCallback.alert(Host host, BackgroundException failure, StringBuilder log)
        {
            return Alert(host, failure, log, IntPtr.Zero);
        }

        public bool alert(Host host, BackgroundException failure)
        {
            return Alert(host, failure, new StringBuilder());
        }
    }
}
