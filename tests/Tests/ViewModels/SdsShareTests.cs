/*
 * Tests the DRACOON share dialogs. The download share model and view model are checked for
 * password, classification and expiry rules. Creating a share is checked to store it on the
 * folder-backed server and show its link or report a failure. The upload share view model is
 * checked for its validation. Each test builds its model on a Filesystem faked by Fake that
 * answers only with the session pool and host. The share defaults it needs are written to the
 * shared preferences first. User, Dialogs and Inline stand in for the controller, the callbacks,
 * the task dialog and the dispatcher, so creation runs synchronously and its outcome can be
 * inspected.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Text.Json;
using Ch.Cyberduck.Core.TaskDialog;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.sds;
using ch.cyberduck.core.threading;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.windows.Model.Shares.SDS;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using ch.renrinix.mountainduck.windows.ViewModels.SDS;
using Splat;
using Windows.Win32.UI.Controls;
using Path = ch.cyberduck.core.Path;

namespace Tests.ViewModels
{
    // A DRACOON bookmark whose server is a temporary folder (the SDS protocol's session works on it and keeps its shares beside it).
    public class SdsShareTests : IDisposable
    {
        /// <summary>
        /// Deleted in Dispose together with the sibling ".shares" folder, when that folder exists.
        /// </summary>
        private readonly string server = Directory.CreateTempSubdirectory("sds").FullName;

        public class Fake : DispatchProxy
        {
            internal Func<MethodInfo, object[], object> Handler;

            protected override object Invoke(MethodInfo method, object[] args) => Handler(method, args);

            /// <summary>
            /// DispatchProxy.Create makes a T whose every call goes to Invoke and so to the
            /// handler, which picks its answer by method name. The cast goes through object because
            /// T and Fake are unrelated at compile time.
            /// </summary>
            public static T Of<T>(Func<MethodInfo, object[], object> handler) where T : class
            {
                var fake = DispatchProxy.Create<T, Fake>();
                ((Fake)(object)fake).Handler = handler;
                return fake;
            }
        }

        public void Dispose()
        {
            Directory.Delete(server, true);
            if (Directory.Exists(server + ".shares")) Directory.Delete(server + ".shares", true);
        }

        /// <summary>
        /// The values are set as defaults on the shared preferences before the model is built,
        /// because the models take expiry, SMS and classification policy from them. For example,
        /// downloadDays 7 gives an ExpiryDate of today plus seven days, while 0 turns Expires off.
        /// </summary>
        private Filesystem SdsFilesystem(int downloadDays, int uploadDays, string classificationPassword)
        {
            var preferences = PreferencesFactory.get();
            preferences.setDefault("sds.share.download.expiration.days", downloadDays.ToString());
            preferences.setDefault("sds.share.upload.expiration.days", uploadDays.ToString());
            preferences.setDefault("sds.share.sms.enable", "true");
            preferences.setDefault("sds.share.classification.password", classificationPassword);
            var host = new Host(new SDSProtocol(), server);
            var pool = new FilesystemSessionPool(host);
            // Only getPool and getHost are answered; any other call on the fake Filesystem returns
            // null.
            return Fake.Of<Filesystem>((m, a) => m.Name switch
            {
                "getPool" => pool,
                "getHost" => host,
                _ => null
            });
        }

        /// <summary>
        /// Encryption and classification are given only as custom attributes on the path, which is
        /// where the share models look for them.
        /// </summary>
        private static Path File(string name, bool encrypted, string classification = null)
        {
            var file = new Path($"/room/{name}", java.util.EnumSet.of(AbstractPath.Type.file));
            if (encrypted) file.attributes().getCustom().put("encrypted", "true");
            if (classification != null) file.attributes().getCustom().put("classification", classification);
            return file;
        }

        [Fact]
        public void EncryptedDownloadShareNeedsAMatchingPassphrase()
        {
            // An encrypted file makes a password required and switched on. SMS stays off for it
            // even though sms.enable is true.
            var model = new CreateSDSDownloadShareModel(null, SdsFilesystem(7, 0, null), File("a.txt", true));
            Assert.True(model.PasswordRequired);
            Assert.True(model.Password);
            Assert.False(model.SMSEnabled);
            Assert.True(model.Expires);
            Assert.Equal(DateTime.Today.AddDays(7), model.ExpiryDate);

            var viewModel = new CreateSDSDownloadShareViewModel(model);
            // With no passphrase entered, validation fails with exactly one error on Passphrase.
            Assert.False(viewModel.Validate());
            Assert.Single(viewModel.GetErrors(nameof(viewModel.Passphrase)).Cast<string>());

            viewModel.Passphrase = "secret";
            viewModel.PassphraseConfirmation = "other";
            // Once a passphrase is set, the error moves to the confirmation that does not match
            // it.
            Assert.Empty(viewModel.GetErrors(nameof(viewModel.Passphrase)).Cast<string>());
            Assert.Single(viewModel.GetErrors(nameof(viewModel.PassphraseConfirmation)).Cast<string>());

            viewModel.PassphraseConfirmation = "secret";
            // The confirmation is passed through to the model, and with both fields equal no error
            // remains.
            Assert.Equal("secret", model.PassphraseConfirm);
            Assert.False(viewModel.HasErrors);

            viewModel.Password = false;
            // Turning the password off while one is required is itself an error.
            Assert.NotEmpty(viewModel.GetErrors(nameof(viewModel.Password)).Cast<string>());
        }

        [Fact]
        public void ClassificationAtOrAbovePolicyRequiresPassword()
        {
            // Policy "2": classification 1 lies below it and needs no password, while 3 lies above
            // it and needs one. A non-encrypted file keeps SMS on, and 0 download days leaves
            // Expires off.
            var filesystem = SdsFilesystem(0, 0, "2");
            Assert.False(new CreateSDSDownloadShareModel(null, filesystem, File("public.txt", false, "1")).PasswordRequired);
            var confidential = new CreateSDSDownloadShareModel(null, filesystem, File("secret.txt", false, "3"));
            Assert.True(confidential.PasswordRequired);
            Assert.True(confidential.SMSEnabled);
            Assert.False(confidential.Expires);
        }

        [Fact]
        public void CreateKeepsTheShareWithTheModelsValuesAndShowsItsLinkOrReportsTheFailure()
        {
            var preferences = PreferencesFactory.get();
            // The current factory classes are saved and restored in finally, because the
            // preferences are shared by all tests.
            var factories = new[] { "factory.passwordcallback.class", "factory.alertcallback.class" }.ToDictionary(k => k, preferences.getProperty);
            // Both callback factories now name User, so password prompts and alerts raised while
            // creating go to it.
            foreach (var key in factories.Keys) preferences.setProperty(key, typeof(User).AssemblyQualifiedName);
            var dialogs = new Dialogs();
            // The view model finds its dialog service and dispatcher through Splat; these register
            // Dialogs to record what is shown and Inline to run everything at once.
            Locator.CurrentMutable.RegisterConstant<IDialogService>(dialogs);
            Locator.CurrentMutable.RegisterConstant<IDispatch>(new Inline());
            try
            {
                Directory.CreateDirectory(System.IO.Path.Combine(server, "room"));
                System.IO.File.WriteAllText(System.IO.Path.Combine(server, "room", "a.txt"), "shared");
                // User runs background actions in place, so Create has finished when Subscribe
                // returns and the assertions can follow directly.
                var viewModel = new CreateSDSDownloadShareViewModel(new CreateSDSDownloadShareModel(new User(null), SdsFilesystem(7, 0, null), File("a.txt", false)));
                viewModel.Expires = false;
                viewModel.Create.Execute().Subscribe();

                // Exactly one share file is written; its name without extension is the share's id
                // in the link.
                var share = Directory.GetFiles(server + ".shares").Single();
                var values = JsonSerializer.Deserialize<JsonElement>(System.IO.File.ReadAllText(share));
                Assert.Equal("/room/a.txt", values.GetProperty("path").GetString());
                Assert.False(values.GetProperty("Expires").GetBoolean());
                var link = $"dracoon://{server}/public/download-shares/{System.IO.Path.GetFileNameWithoutExtension(share)}";
                Assert.StartsWith($"<a href=\"{link}\">", Assert.Single(dialogs.Shown));

                // With the source file gone, a second create fails. The NotfoundException reaches
                // User.alert, and no further dialog is shown.
                System.IO.File.Delete(System.IO.Path.Combine(server, "room", "a.txt"));
                viewModel.Create.Execute().Subscribe();
                Assert.IsType<NotfoundException>(User.Failure);
                Assert.Single(dialogs.Shown);
            }
            finally
            {
                foreach (var factory in factories) preferences.setProperty(factory.Key, factory.Value);
            }
        }

        [Fact]
        public void UploadShareChecksSizeLimitAndExpiry()
        {
            // 30 upload days give an expiry of today plus 30 days; the size suffix modifier
            // 1073741824 equals 1024³.
            var model = new CreateSDSUploadShareModel(null, SdsFilesystem(0, 30, null), new Path("/room", java.util.EnumSet.of(AbstractPath.Type.directory)));
            Assert.Equal(DateTime.Today.AddDays(30), model.ExpiryDate);
            Assert.Equal(1073741824, model.FileSizeLimitSuffix.Modifier);

            var viewModel = new CreateSDSUploadShareViewModel(model);
            // The defaults validate. A limit of 0 and a past expiry each add one error, and
            // switching expiry off with a limit of 5 clears them all.
            Assert.True(viewModel.Validate());
            viewModel.FileSizeLimited = true;
            viewModel.FileSizeLimit = 0;
            Assert.Single(viewModel.GetErrors(nameof(viewModel.FileSizeLimit)).Cast<string>());
            viewModel.ExpiryDate = DateTime.Today.AddDays(-1);
            Assert.Single(viewModel.GetErrors(nameof(viewModel.ExpiryDate)).Cast<string>());
            viewModel.Expires = false;
            viewModel.FileSizeLimit = 5;
            Assert.False(viewModel.HasErrors);
        }

        /// <summary>
        /// Runs each background action on the calling thread and returns no Future, answers
        /// password prompts with null, and keeps the last alerted failure while declining the
        /// alert.
        /// </summary>
        internal sealed class User : Controller, PasswordCallback, AlertCallback
        {
            public static BackgroundException Failure;

            public User(Controller controller)
            {
            }

            public java.util.concurrent.Future background(BackgroundAction action)
            {
                action.call();
                return null;
            }

            public void message(string message)
            {
            }

            public Credentials prompt(Host bookmark, string title, string reason, LoginOptions options) => null;

            public void close(string input)
            {
            }

            public bool alert(Host host, BackgroundException failure, java.lang.StringBuilder log)
            {
                Failure = failure;
                return false;
            }
        }

        private sealed class Dialogs : IDialogService
        {
            public readonly System.Collections.Generic.List<string> Shown = new();

            /// <summary>
            /// Records each dialog's content text and returns no result.
            /// </summary>
            public TaskDialogResult Show(nint owner, bool allowDialogCancellation, string title, TaskDialogIcon mainIcon, string mainInstruction, string content, string expandedInfo, bool expandedByDefault, TASKDIALOG_COMMON_BUTTON_FLAGS commonButtons, string[] customButtons, string[] radioButtons, string[] commandLinks, bool showProgressBar, bool showMarqueeProgressBar, TaskDialogIcon footerIcon, string footerText, bool expandToFooter, string verificationText, bool verificationByDefault, TaskDialog.TaskDialogHandler callback, bool enableCallbackTimer)
            {
                Shown.Add(content);
                return null;
            }
        }

        /// <summary>
        /// Runs every dispatched delegate at once on the calling thread, the Async variants
        /// included.
        /// </summary>
        private sealed class Inline : IDispatch
        {
            public void Invoke(Action a) => a();
            public void Invoke(Delegate d, params object[] p) => d.DynamicInvoke(p);
            public void InvokeAsync(Action a) => a();
            public void InvokeAsync(Delegate d, params object[] p) => d.DynamicInvoke(p);
        }
    }
}
