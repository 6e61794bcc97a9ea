/*
 * Tests the licence path of TrialController. The controller is built without its constructor and
 * gets a logger, a dialog service, a dispatcher and the preferences by reflection. Dialogs answers
 * every notice with one fixed button and records the buttons it was offered. Inline runs
 * dispatched work at once, so register has finished before the asserts run. AppService counts
 * shutdowns, and Launcher, installed through the browser launcher factory's class preference,
 * records the URLs opened. ShutdownCallback.done then stands in for the quit timer running out and
 * must add one more shutdown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ch.Cyberduck.Core.TaskDialog;
using ch.cyberduck.core;
using ch.cyberduck.core.aquaticprime;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Controller;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using org.apache.logging.log4j;
using Splat;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.WindowsAndMessaging;

namespace Tests.Controllers;

// The controller is made without its constructor because its App property reads the WPF Application; only the fields the licence path reads are set.
public class TrialControllerTests
{
    /// <summary>
    /// Each Show records the command links, or the custom buttons when there are none, and returns
    /// Answer. Every dialog in a run therefore gets the same answer.
    /// </summary>
    private class Dialogs : IDialogService
    {
        public readonly List<string[]> Shown = new();
        public MESSAGEBOX_RESULT Answer;
        public TaskDialogResult Show(nint owner, bool allowDialogCancellation, string title, TaskDialogIcon mainIcon, string mainInstruction, string content, string expandedInfo, bool expandedByDefault, TASKDIALOG_COMMON_BUTTON_FLAGS commonButtons, string[] customButtons, string[] radioButtons, string[] commandLinks, bool showProgressBar, bool showMarqueeProgressBar, TaskDialogIcon footerIcon, string footerText, bool expandToFooter, string verificationText, bool verificationByDefault, TaskDialog.TaskDialogHandler callback, bool enableCallbackTimer)
        {
            Shown.Add(commandLinks ?? customButtons);
            return new TaskDialogResult(Answer, null);
        }
    }

    /// <summary>
    /// Both the synchronous and the Async forms run the delegate on the calling thread, so the
    /// dialogs and shutdowns of register have all happened when it returns.
    /// </summary>
    private class Inline : IDispatch
    {
        public void Invoke(Action a) => a();
        public void Invoke(Delegate d, params object[] p) => d.DynamicInvoke(p);
        public void InvokeAsync(Action a) => a();
        public void InvokeAsync(Delegate d, params object[] p) => d.DynamicInvoke(p);
    }

    private class AppService : IAppService
    {
        public int Shutdowns;
        public void ApplyLoginItem(bool enable) { }
        public void NewBookmark() { }
        public void RebuildMenu() { }
        public void ShutdownApp() => Shutdowns++;
    }

    /// <summary>
    /// The factory makes its own Launcher from the class name, so the URLs go into a static list
    /// that the test clears and then reads.
    /// </summary>
    public class Launcher : BrowserLauncher
    {
        public static readonly List<string> Opened = new();
        public bool open(string url)
        {
            Opened.Add(url);
            return true;
        }
    }

    // The user answers the notice of a refused key: Buy opens the shop and Continue goes on, both leaving the quit timer running;
    // Request trial asks for a trial key, which no server issues here, so the refusal notice follows and the program quits.
    // When the timer runs out the program quits.
    [Theory]
    [InlineData(0, true, 1, 0)]
    [InlineData(1, false, 1, 0)]
    [InlineData(2, false, 2, 1)]
    public void TrialNoticeTakesTheUsersChoiceAndTheExpiredTrialShutsDown(int button, bool buys, int shown, int shutdowns)
    {
        // Worked case, button 2: the notice is answered with Request trial, no trial key comes,
        // the refusal notice is shown too (2 dialogs) and the app quits once; done then raises
        // shutdowns to 2.
        var app = new AppService();
        Locator.CurrentMutable.RegisterConstant<IAppService>(app);
        var preferences = PreferencesFactory.get();
        // Kept so the finally block can restore the default launcher class for other tests.
        var launcherClass = preferences.getDefault("factory.browserlauncher.class");
        preferences.setDefault("factory.browserlauncher.class", typeof(Launcher).AssemblyQualifiedName);
        Locator.CurrentMutable.RegisterConstant(BrowserLauncherFactory.get());
        Launcher.Opened.Clear();
        // The button index is passed straight through as the result every dialog returns.
        var dialogs = new Dialogs { Answer = (MESSAGEBOX_RESULT)button };
        var trial = (TrialController)RuntimeHelpers.GetUninitializedObject(typeof(TrialController));
        void Set(string name, object value) => typeof(TrialController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(trial, value);
        // This is the field behind the Logger auto-property; the others are plain private fields.
        Set("<Logger>k__BackingField", LogManager.getLogger(nameof(TrialController)));
        Set("dialogService", dialogs);
        Set("dispatch", new Inline());
        Set("preferences", preferences);
        var key = System.IO.Path.Combine(Directory.CreateTempSubdirectory("trial").FullName, "key.license");
        // A plist key holding only a name and an expiry, which register refuses, so the notice is
        // shown.
        File.WriteAllText(key, "<plist><dict><key>Name</key><string>Test</string><key>Expiry</key><string>2099-01-01</string></dict></plist>");
        try
        {
            trial.register(LicenseFactory.get(LocalFactory.get(key)));
            Assert.Equal(shown, dialogs.Shown.Count);
            Assert.Equal(shutdowns, app.Shutdowns);
            // Only the Buy answer opens a URL, the one in "website.buy"; the other answers leave
            // the list empty.
            Assert.Equal(buys ? new[] { preferences.getProperty("website.buy") } : new string[0], Launcher.Opened);
            new TrialController.ShutdownCallback(trial).done();
            Assert.Equal(shutdowns + 1, app.Shutdowns);
        }
        finally
        {
            // Unregistered and the launcher default restored even when an assert fails, so the
            // next data row starts clean.
            trial.unregister();
            preferences.setDefault("factory.browserlauncher.class", launcherClass);
        }
    }
}
