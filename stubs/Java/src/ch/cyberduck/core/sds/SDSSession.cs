// Stand-in for the ch.cyberduck core library: a DRACOON session over the local folder of its bookmark, whose server settings come from
// the preferences. A share is kept beside the folder (in "<folder>.shares", one file named by its key holding the item, the kind and the
// values of the options it was created from) and its link names the server and the share.
using System;
using System.Collections.Generic;
using System.Text.Json;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.sds
{
    /// <summary>
    /// Nothing here talks to a DRACOON server, unlike the library's session: shares become JSON
    /// files beside the bookmark's folder and the settings below come from local preferences.
    /// </summary>
    public class SDSSession : folder.LocalFolderSession
    {
        private readonly Preferences preferences = PreferencesFactory.get();

        public SDSSession(Host host) : base(host)
        {
        }

        public override DescriptiveUrl toDownloadUrl(Path file, object options, PasswordCallback callback) => Create(file, "download", options);

        public override DescriptiveUrl toUploadUrl(Path file, object options, PasswordCallback callback) => Create(file, "upload", options);

        /// <summary>
        /// Only primitive, string and date option properties are saved, and the password callback
        /// given to both url methods is never used.
        /// </summary>
        private DescriptiveUrl Create(Path file, string kind, object options)
        {
            find(file);
            var share = new Dictionary<string, object> { ["path"] = file.getAbsolute(), ["type"] = kind };
            foreach (var property in options?.GetType().GetProperties() ?? Array.Empty<System.Reflection.PropertyInfo>())
            {
                var type = property.PropertyType;
                if (property.GetIndexParameters().Length == 0 && (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime)))
                {
                    share[property.Name] = property.GetValue(options);
                }
            }
            var key = Guid.NewGuid().ToString("N");
            var folder = System.IO.Directory.CreateDirectory(System.IO.Path.GetFullPath(host.getHostname()).TrimEnd(System.IO.Path.DirectorySeparatorChar) + ".shares");
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder.FullName, key + ".json"), JsonSerializer.Serialize(share));
            return new DescriptiveUrl($"{new HostUrlProvider(false, false).get(host)}/public/{kind}-shares/{key}", DescriptiveUrl.Type.http);
        }

        /// <summary>
        /// These read preference keys instead of the server's configuration; the classification
        /// policies are null when their key is empty or unset.
        /// </summary>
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
