// Stand-in for the ch.cyberduck core library: a session whose server settings come from the preferences.
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.sds
{
    public class SDSSession : Session
    {
        private readonly Preferences preferences = PreferencesFactory.get();
        private bool connected;

        public SDSSession(Host host) : base(host)
        {
        }

        public override bool isConnected() => connected;

        public override void open() => connected = true;

        public override void close() => connected = false;

        public override object getFeature(java.lang.Class type) => null;

        public GeneralSettingsInfo generalSettingsInfo() => new GeneralSettingsInfo(preferences.getBoolean("sds.share.sms.enable"));

        public SystemDefaults systemDefaults() => new SystemDefaults(preferences.getInteger("sds.share.download.expiration.days"), preferences.getInteger("sds.share.upload.expiration.days"));

        public ClassificationPoliciesConfig shareClassificationsPolicies()
        {
            var required = preferences.getProperty("sds.share.classification.password");
            return string.IsNullOrEmpty(required) ? null : new ClassificationPoliciesConfig(new ShareClassificationPolicies(int.Parse(required)));
        }

        public class GeneralSettingsInfo
        {
            private readonly bool sms;

            public GeneralSettingsInfo(bool sms) => this.sms = sms;

            public java.lang.Boolean isSharePasswordSmsEnabled() => java.lang.Boolean.valueOf(sms);
        }

        public class SystemDefaults
        {
            private readonly int download;
            private readonly int upload;

            public SystemDefaults(int download, int upload)
            {
                this.download = download;
                this.upload = upload;
            }

            public java.lang.Integer getDownloadShareDefaultExpirationPeriod() => java.lang.Integer.valueOf(download);

            public java.lang.Integer getUploadShareDefaultExpirationPeriod() => java.lang.Integer.valueOf(upload);
        }

        public class ClassificationPoliciesConfig
        {
            private readonly ShareClassificationPolicies policies;

            public ClassificationPoliciesConfig(ShareClassificationPolicies policies) => this.policies = policies;

            public ShareClassificationPolicies getShareClassificationPolicies() => policies;
        }

        public class ShareClassificationPolicies
        {
            private readonly Classification required;

            public ShareClassificationPolicies(int required) => this.required = new Classification(required);

            public Classification getClassificationRequiresSharePassword() => required;
        }

        public class Classification
        {
            private readonly int value;

            public Classification(int value) => this.value = value;

            public int ordinal() => value;
        }
    }
}
