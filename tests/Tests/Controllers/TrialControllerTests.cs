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

    [Fact]
    public void InvalidKeyIsRefusedAndExpiredTrialShutsDown()
    {
        var app = new AppService();
        Locator.CurrentMutable.RegisterConstant<IAppService>(app);
        var dialogs = new Dialogs { Answer = (MESSAGEBOX_RESULT)101 };
        var trial = (TrialController)RuntimeHelpers.GetUninitializedObject(typeof(TrialController));
        void Set(string name, object value) => typeof(TrialController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(trial, value);
        Set("<Logger>k__BackingField", LogManager.getLogger(nameof(TrialController)));
        Set("dialogService", dialogs);
        Set("dispatch", new Inline());
        Set("preferences", PreferencesFactory.get());
        var key = System.IO.Path.Combine(Directory.CreateTempSubdirectory("trial").FullName, "key.license");
        File.WriteAllText(key, "<plist><dict><key>Name</key><string>Test</string><key>Expiry</key><string>2099-01-01</string></dict></plist>");
        try
        {
            trial.register(LicenseFactory.get(LocalFactory.get(key)));
            Assert.Single(dialogs.Shown);
            Assert.Equal(0, app.Shutdowns);
            new TrialController.ShutdownCallback(trial).done();
            Assert.Equal(2, dialogs.Shown.Count);
            Assert.Equal(1, app.Shutdowns);
        }
        finally
        {
            trial.unregister();
        }
    }
}
