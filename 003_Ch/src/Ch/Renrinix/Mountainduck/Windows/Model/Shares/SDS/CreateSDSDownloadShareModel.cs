/*
 * Holds the options for creating a download share of one path. The constructor borrows a pool
 * session, casts it to SDSSession, and reads classification policy, SMS support and the default
 * expiration period to seed the server-driven fields. The other properties are plain form state
 * with initial values.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.sds;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.windows.Interop;
using java.util;

namespace ch.renrinix.mountainduck.windows.Model.Shares.SDS
{
    using Controller = ch.cyberduck.core.Controller;

    public class CreateSDSDownloadShareModel
    {

        public CreateSDSDownloadShareModel(Controller controller, Filesystem filesystem, Path path)
        {
            Controller = controller;
            Filesystem = filesystem;
            Path = path;

            var isEncrypted = SDSAttributesAdapter.isEncrypted(path.attributes());
            // The using declaration returns the session to the pool when the constructor exits,
            // even if a read below throws.
            using var adapter = new AutoReleaseSession(filesystem.getPool());
            var session = (SDSSession)adapter.Session;

            bool classificationRequiresPassword = false;
            // Null when the server returns no classification policies; GetValueOrDefault then
            // gives 0, which skips the check below.
            int? requiredClassificationPasswordFlag = session.shareClassificationsPolicies()?.getShareClassificationPolicies().getClassificationRequiresSharePassword().ordinal();
            if (requiredClassificationPasswordFlag.GetValueOrDefault() != 0 && path.attributes().getCustom().containsKey("classification"))
            {
                // The custom classification attribute is parsed as an integer and compared with
                // the policy ordinal; e.g. ordinal 2 with classification 3 requires a password,
                // while classification 1 does not.
                int classification = int.Parse((String)path.attributes().getCustom().get("classification"));
                if (classification >= requiredClassificationPasswordFlag)
                    classificationRequiresPassword = true;
            }

            PasswordRequired = isEncrypted | classificationRequiresPassword;
            // The password option starts switched on exactly when a password is required.
            Password = PasswordRequired;

            // SMS delivery is offered only when the server allows it and the item is not
            // encrypted.
            SMSEnabled = session.generalSettingsInfo().isSharePasswordSmsEnabled().booleanValue() && !isEncrypted;
            double expirationPeriod = session.systemDefaults().getDownloadShareDefaultExpirationPeriod().doubleValue();
            // A default period of 0 turns expiry off and leaves ExpiryDate at today; 7 gives today
            // plus seven days. These assignments replace the property initializer defaults.
            Expires = expirationPeriod != 0;
            ExpiryDate = DateTime.Today + TimeSpan.FromDays(expirationPeriod);
        }

        public Controller Controller { get; set; }

        public string Annotations { get; set; } = string.Empty;

        public int DownloadLimit { get; set; } = 1;

        public bool DownloadLimited { get; set; }

        public bool Expires { get; set; } = true;

        public DateTime ExpiryDate { get; set; } = DateTime.Today.AddDays(1);

        public Filesystem Filesystem { get; }

        public bool MailSend { get; set; }

        public string MailBody { get; set; } = string.Empty;

        public string MailRecipients { get; set; } = string.Empty;

        public string MailSubject { get; set; } = string.Empty;

        public bool NotifyDownload { get; set; }

        public string Passphrase { get; set; } = string.Empty;

        public string PassphraseConfirm { get; set; } = string.Empty;

        public bool Password { get; set; }

        public bool PasswordRequired { get; }

        public Path Path { get; }

        public bool ShowAuthorRealName { get; set; }

        public bool SMSEnabled { get; }

        public string SMSRecipients { get; set; } = string.Empty;

    }
}
