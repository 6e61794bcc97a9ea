using System;
using System.Linq;
using System.Reflection;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.sds;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.windows.Model.Shares.SDS;
using ch.renrinix.mountainduck.windows.ViewModels.SDS;

namespace Tests.ViewModels
{
    public class SdsShareTests
    {
        public class Fake : DispatchProxy
        {
            internal Func<MethodInfo, object[], object> Handler;

            protected override object Invoke(MethodInfo method, object[] args) => Handler(method, args);

            public static T Of<T>(Func<MethodInfo, object[], object> handler) where T : class
            {
                var fake = DispatchProxy.Create<T, Fake>();
                ((Fake)(object)fake).Handler = handler;
                return fake;
            }
        }

        private static Filesystem SdsFilesystem(int downloadDays, int uploadDays, string classificationPassword)
        {
            var preferences = PreferencesFactory.get();
            preferences.setDefault("sds.share.download.expiration.days", downloadDays.ToString());
            preferences.setDefault("sds.share.upload.expiration.days", uploadDays.ToString());
            preferences.setDefault("sds.share.sms.enable", "true");
            preferences.setDefault("sds.share.classification.password", classificationPassword);
            var protocol = Fake.Of<Protocol>((m, a) => m.Name switch
            {
                "getType" => Protocol.Type.sds,
                "createSession" => new SDSSession((Host)a[0]),
                "getDefaultPort" => 443,
                "getIdentifier" => "sds",
                _ => m.ReturnType == typeof(bool) ? (object)true : null
            });
            var host = new Host(protocol, "dracoon.example", 443);
            var pool = new FilesystemSessionPool(host);
            return Fake.Of<Filesystem>((m, a) => m.Name switch
            {
                "getPool" => pool,
                "getHost" => host,
                _ => null
            });
        }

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
            var model = new CreateSDSDownloadShareModel(null, SdsFilesystem(7, 0, null), File("a.txt", true));
            Assert.True(model.PasswordRequired);
            Assert.True(model.Password);
            Assert.False(model.SMSEnabled);
            Assert.True(model.Expires);
            Assert.Equal(DateTime.Today.AddDays(7), model.ExpiryDate);

            var viewModel = new CreateSDSDownloadShareViewModel(model);
            Assert.False(viewModel.Validate());
            Assert.Single(viewModel.GetErrors(nameof(viewModel.Passphrase)).Cast<string>());

            viewModel.Passphrase = "secret";
            viewModel.PassphraseConfirmation = "other";
            Assert.Empty(viewModel.GetErrors(nameof(viewModel.Passphrase)).Cast<string>());
            Assert.Single(viewModel.GetErrors(nameof(viewModel.PassphraseConfirmation)).Cast<string>());

            viewModel.PassphraseConfirmation = "secret";
            Assert.Equal("secret", model.PassphraseConfirm);
            Assert.False(viewModel.HasErrors);

            viewModel.Password = false;
            Assert.NotEmpty(viewModel.GetErrors(nameof(viewModel.Password)).Cast<string>());
        }

        [Fact]
        public void ClassificationAtOrAbovePolicyRequiresPassword()
        {
            var filesystem = SdsFilesystem(0, 0, "2");
            Assert.False(new CreateSDSDownloadShareModel(null, filesystem, File("public.txt", false, "1")).PasswordRequired);
            var confidential = new CreateSDSDownloadShareModel(null, filesystem, File("secret.txt", false, "3"));
            Assert.True(confidential.PasswordRequired);
            Assert.True(confidential.SMSEnabled);
            Assert.False(confidential.Expires);
        }

        [Fact]
        public void UploadShareChecksSizeLimitAndExpiry()
        {
            var model = new CreateSDSUploadShareModel(null, SdsFilesystem(0, 30, null), new Path("/room", java.util.EnumSet.of(AbstractPath.Type.directory)));
            Assert.Equal(DateTime.Today.AddDays(30), model.ExpiryDate);
            Assert.Equal(1073741824, model.FileSizeLimitSuffix.Modifier);

            var viewModel = new CreateSDSUploadShareViewModel(model);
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
    }
}
