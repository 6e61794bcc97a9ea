/*
 * Checks the registration license and, when it does not pass, schedules an application shutdown
 * and offers buy, continue or trial choices through task dialogs. register is the entry point. A
 * license that passes the expiry chain only goes through the upgrade check, and that check's
 * failure callback also schedules shutdown. Otherwise the inherited register(Callback) returns the
 * delay shown to the user. ShutdownCallback.done shows a two-minute countdown dialog through the
 * dispatcher before quitting. The first dialog and the countdown can both start a trial key
 * install, and TrialCallback either reports the trial's expiry or shuts the app down.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.aquaticprime;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.registration;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using org.apache.logging.log4j;
using java.time;
using java.util;
using System;
using Splat;
using ch.cyberduck.core.date;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.WindowsAndMessaging;
using Ch.Cyberduck.Core.TaskDialog;
using Application = System.Windows.Application;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class TrialController : AbstractShutdownTimer, ITrialService
    {
        /// <summary>
        /// The cast throws InvalidCastException if the running application is not an App.
        /// </summary>
        public App App { get; } = (App)Application.Current;

        public Logger Logger { get; } = LogManager.getLogger(nameof(TrialController));

        private readonly ch.cyberduck.core.Controller controller;
        private readonly IDialogService dialogService;
        private readonly IDispatch dispatch;
        /// <summary>
        /// Read once from the factory and reused by all nested callbacks through their
        /// trialController reference.
        /// </summary>
        private readonly ch.cyberduck.core.preferences.Preferences preferences;

        public TrialController(ch.cyberduck.core.Controller controller, IDispatch dispatch, IDialogService dialogService)
        {
            this.controller = controller;
            this.dispatch = dispatch;
            this.dialogService = dialogService;
            this.preferences = PreferencesFactory.get();
        }

        /// <summary>
        /// A passing license returns early and skips the shutdown scheduling. A failing one
        /// schedules shutdown and then asks the user what to do.
        /// </summary>
        public override void register(License license)
        {
            if (Logger.isInfoEnabled()) Logger.info($"Registered to {license}");
            LicenseVerifierChain verifier = new LicenseVerifierChain(license, new ExpiryLicenseVerifier(license));
            UpgradeLicenseVerifier upgradeVerifier = new UpgradeLicenseVerifier(license);
            if (verifier.verify(new DisabledLicenseVerifierCallback()))
            {
                // Upgrade eligibility is checked only for licenses that already passed the expiry
                // chain. A failure is handled by DialogUpgradeLicenseVerifierCallback, which
                // schedules its own shutdown.
                upgradeVerifier.verify(new DialogUpgradeLicenseVerifierCallback(this));
                return;
            }
            // The inherited overload schedules the shutdown and returns its delay.
            // Duration.toMinutes truncates, so a 90-second delay shows as 1 minute in the title.
            Duration delay = register(new ShutdownCallback(this));
            IDialogService dialogs = dialogService;
            string title = string.Format(RegistrationStrings.TheApplicationWillQuitInP1Minutes, delay.toMinutes());

            // User cancellation is disallowed and three custom buttons are offered. The footer
            // link points to the buy page, and the handler opens the link itself and returns true
            // when it is clicked.
            TaskDialogResult trialNotice = dialogs.Show(0, allowDialogCancellation: false, title, TaskDialogIcon.None, RegistrationStrings.MissingRegistration, RegistrationStrings.NoValidRegistrationKeyFoundPleasePurchaseALicense, null, false, default(TASKDIALOG_COMMON_BUTTON_FLAGS), null, null, new[] { RegistrationStrings.Buy, LicenseStrings.Localize("Continue"), RegistrationStrings.RequestTrial }, false, false, TaskDialogIcon.Warning, "<a href=\"" + this.preferences.getProperty("website.buy") + "\">" + MainStrings.Help + "</a>", false, null, false, new TaskDialog.TaskDialogHandler((s, e) =>
            {
                if (e is TaskDialogHyperlinkClickedEventArgs hyperlink)
                {
                    hyperlink.Open();
                    return true;
                }
                return false;
            }), false);
            // The default result opens the buy page and IDCANCEL starts a trial install. Any other
            // result continues, with the scheduled shutdown still pending in all three cases.
            switch (trialNotice.Button)
            {
                case default(MESSAGEBOX_RESULT):
                    BrowserLauncherFactory.get().open(this.preferences.getProperty("website.buy"));
                    break;
                case MESSAGEBOX_RESULT.IDCANCEL:
                    Trial();
                    break;
                default:
                    // Continue
                    break;
            }
        }

        /// <summary>
        /// Each call creates a new TrialKeyLicenseService. The outcome arrives asynchronously
        /// through TrialCallback.
        /// </summary>
        private void Trial()
        {
            new TrialKeyLicenseService(controller).install(new TrialCallback(this));
        }

        public class DialogUpgradeLicenseVerifierCallback : LicenseVerifierCallback
        {
            private readonly ch.cyberduck.core.preferences.Preferences preferences;
            private readonly TrialController trialController;

            public DialogUpgradeLicenseVerifierCallback(TrialController trialController)
            {
                this.trialController = trialController;
                this.preferences = trialController.preferences;
            }

            /// <summary>
            /// Mirrors the outer register path: it schedules shutdown, shows the remaining minutes
            /// and puts the exception detail in the dialog body.
            /// </summary>
            public void failure(InvalidLicenseException failure)
            {
                Duration delay = trialController.register(new ShutdownCallback(trialController));
                IDialogService dialogs = trialController.dialogService;
                string message = string.Format(RegistrationStrings.TheApplicationWillQuitInP1Minutes, delay.toMinutes());

                TaskDialogResult trialNotice = dialogs.Show(0, allowDialogCancellation: false, RegistrationStrings.Upgrade, TaskDialogIcon.None, message, failure.getDetail(), null, false, default(TASKDIALOG_COMMON_BUTTON_FLAGS), null, null, new[] { RegistrationStrings.Upgrade, LicenseStrings.Continue }, false, false, TaskDialogIcon.Warning, "<a href=\"" + this.preferences.getProperty("website.buy") + "\">" + MainStrings.Help + "</a>", false, null, false, new TaskDialog.TaskDialogHandler((s, e) =>
                {
                    if (e is TaskDialogHyperlinkClickedEventArgs hyperlink)
                    {
                        hyperlink.Open();
                        return true;
                    }
                    return false;
                }), false);
                // Only the default result opens the upgrade page. Every other choice continues,
                // and the shutdown just scheduled stays in place either way.
                switch (trialNotice.Button)
                {
                    case default(MESSAGEBOX_RESULT):
                        BrowserLauncherFactory.get().open(this.preferences.getProperty("website.upgrade"));
                        break;
                    default:
                        // Continue
                        break;
                }
            }
        }

        public class ShutdownCallback : Callback
        {
            private readonly IAppService appService;
            private readonly BrowserLauncher launcher;
            private readonly ch.cyberduck.core.preferences.Preferences preferences;
            private readonly TrialController trialController;

            /// <summary>
            /// The application service and browser launcher are resolved from the Splat locator
            /// when the callback is built, not when done runs.
            /// </summary>
            public ShutdownCallback(TrialController trialController)
            {
                this.trialController = trialController;
                this.preferences = trialController.preferences;
                appService = Splat.Locator.Current.GetService<IAppService>();
                launcher = Splat.Locator.Current.GetService<BrowserLauncher>();
            }

            public void done()
            {
                // The dialog and the shutdown decision run through the dispatcher rather than on
                // the thread that called done.
                trialController.dispatch.InvokeAsync(() =>
                {
                    // Captured before the dialog opens, so the countdown measures from the moment
                    // it is shown.
                    DateTime startTime = DateTime.Now;
                    TaskDialogResult trialNotice = trialController.dialogService.Show(0, allowDialogCancellation: false, RegistrationStrings.MissingRegistration, TaskDialogIcon.None, RegistrationStrings.MissingRegistration, RegistrationStrings.NoValidRegistrationKeyFoundPleasePurchaseALicense, null, false, default(TASKDIALOG_COMMON_BUTTON_FLAGS), null, null, new[] { RegistrationStrings.Buy, LocalizableStrings.Exit, RegistrationStrings.RequestTrial }, true, false, TaskDialogIcon.Warning,
                        "<a href=\"" + this.preferences.getProperty("website.buy") + "\">" + MainStrings.Help + "</a>", false, null, false, new TaskDialog.TaskDialogHandler((s, e) =>
                        {
                            if (e is TaskDialogCreatedEventArgs created)
                            {
                                // The progress units are hundredths of a second, so 12000 spans
                                // 120 seconds.
                                created.SetProgressBarRange(0, 12000);
                            }
                            else if (e is TaskDialogHyperlinkClickedEventArgs hyperlink)
                            {
                                hyperlink.Open();
                                return true;
                            }
                            else if (e is TaskDialogTimerEventArgs timer)
                            {
                                // Elapsed milliseconds divided by 10. After 45 seconds this gives
                                // 45000 / 10 = 4500, a little over a third of the bar.
                                var time = (uint)((DateTime.Now - startTime).TotalMilliseconds / 10);
                                timer.SetProgressBarPosition(time);
                                if (time >= 12000)
                                {
                                    // Once 120 seconds have passed, the dialog presses a button by
                                    // itself, so the flow below runs without user input.
                                    timer.ClickButton(8);
                                }
                            }
                            return false;
                        }), true);
                    // Choosing trial returns without shutting down. The default result opens the
                    // buy page first, and every path except trial ends in ShutdownApp.
                    if (trialNotice.Button == MESSAGEBOX_RESULT.IDCANCEL)
                    {
                        trialController.Trial();
                        return;
                    }
                    if (trialNotice.Button == default(MESSAGEBOX_RESULT))
                    {
                        launcher.open(this.preferences.getProperty("website.buy"));
                    }
                    appService.ShutdownApp();
                });
            }
        }

        public class TrialCallback : TrialKeyLicenseService.Callback
        {
            private readonly IAppService appService;
            private readonly BrowserLauncher launcher;
            private readonly ch.cyberduck.core.preferences.Preferences preferences;
            private readonly TrialController trialController;

            public TrialCallback(TrialController trialController)
            {
                this.trialController = trialController;
                this.appService = Splat.Locator.Current.GetService<IAppService>();
                this.preferences = trialController.preferences;
                this.launcher = Splat.Locator.Current.GetService<BrowserLauncher>();
            }

            /// <summary>
            /// Logs the invalid key, then shows its detail with Buy and Exit choices. The default
            /// result opens the buy page first, and the app always shuts down afterwards.
            /// </summary>
            public void failure(InvalidLicenseException e)
            {
                trialController.Logger.warn("Invalid trial key. " + e.getDetail());
                IDialogService dialogs = trialController.dialogService;
                string title = LicenseStrings.NotAValidRegistrationKey;
                string detail = e.getDetail();

                TaskDialogResult trialNotice = dialogs.Show(0, allowDialogCancellation: false, title, TaskDialogIcon.None, null, detail, null, false, default(TASKDIALOG_COMMON_BUTTON_FLAGS), null, null, new[] { RegistrationStrings.Buy, LocalizableStrings.Exit }, false, false, TaskDialogIcon.Warning, "<a href=\"" + this.preferences.getProperty("website.buy") + "\">" + MainStrings.Help + "</a>", false, null, false, new TaskDialog.TaskDialogHandler((s, args) =>
                {
                    if (args is TaskDialogHyperlinkClickedEventArgs hyperlink)
                    {
                        hyperlink.Open();
                        return true;
                    }
                    return false;
                }), false);
                if (trialNotice.Button == default(MESSAGEBOX_RESULT))
                {
                    launcher.open(this.preferences.getProperty("website.buy"));
                }
                appService.ShutdownApp();
            }

            public void installed(License trial)
            {
                // A trial key that passes the expiry chain cancels the pending shutdown through
                // the inherited unregister. The expiry notice below is shown whether or not
                // verification passed.
                LicenseVerifierChain verifier = new LicenseVerifierChain(trial, new ExpiryLicenseVerifier(trial));
                if (verifier.verify(new DisabledLicenseVerifierCallback()))
                {
                    trialController.unregister();
                }
                // The license's Expiry value is parsed as ISO 8601 and shown in the user's short
                // date format.
                Date expiry = new ISO8601DateParser().parse(trial.getValue("Expiry"));
                IDialogService dialogs = trialController.dialogService;
                string title = trial.ToString();
                string message = string.Format(RegistrationStrings.YourTrialKeyWillExpireOnP1, UserDateFormatterFactory.get().getShortFormat(expiry.getTime()));

                // Informational only: a single Continue button, and the result is discarded.
                dialogs.Show(0, allowDialogCancellation: false, title, TaskDialogIcon.Warning, message, null, null, false, default(TASKDIALOG_COMMON_BUTTON_FLAGS), new[] { LicenseStrings.Continue }, null, null, false, false, TaskDialogIcon.None, null, false, null, false, null, false);
            }
        }
    }
}
