/*
 * Holds the options for creating an upload share. The constructor fills the size-unit list, picks
 * its default, then borrows a pool session only for the constructor to read SMS support and the
 * default upload expiration period.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.sds;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.windows.Interop;
using java.util;
using System.Collections.Generic;

namespace ch.renrinix.mountainduck.windows.Model.Shares.SDS
{
    using Controller = ch.cyberduck.core.Controller;

    public class CreateSDSUploadShareModel
    {
        public CreateSDSUploadShareModel(Controller controller, Filesystem filesystem, Path path)
        {
            Controller = controller;
            Filesystem = filesystem;
            Path = path;

            // Modifiers are 2^20 and 2^30; index 1, GB, becomes the default unit.
            FileSizeSuffixes.Add(new FileSizeSuffix() { DisplayName = "MB", Modifier = 1048576 });
            FileSizeSuffixes.Add(new FileSizeSuffix() { DisplayName = "GB", Modifier = 1073741824 });
            FileSizeLimitSuffix = FileSizeSuffixes[1];

            // Disposing at constructor exit hands the session back to the pool.
            using var adapter = new AutoReleaseSession(filesystem.getPool());
            var session = (SDSSession) adapter.Session;
            // SMS availability comes from the server setting alone; no encryption check is made
            // here.
            SMSEnabled = session.generalSettingsInfo().isSharePasswordSmsEnabled().booleanValue();
            double expirationPeriod = session.systemDefaults().getUploadShareDefaultExpirationPeriod().doubleValue();
            // A period of 0 disables expiry with ExpiryDate at today; 14 gives today plus 14 days,
            // overriding the initializers.
            Expires = expirationPeriod != 0;
            ExpiryDate = System.DateTime.Today + System.TimeSpan.FromDays(expirationPeriod);
        }

        public Controller Controller { get; set; }

        public string Annotations { get; set; } = string.Empty;

        public bool Expires { get; set; } = true;

        public System.DateTime ExpiryDate { get; set; } = System.DateTime.Today.AddDays(1);

        public bool FileCountLimited { get; set; }

        public int FileCountLimit { get; set; } = 1;

        public bool FileSizeLimited { get; set; }

        /// <summary>
        /// Counted in FileSizeLimitSuffix units, so with the constructor's GB default the initial
        /// limit reads as 2 GB.
        /// </summary>
        public int FileSizeLimit { get; set; } = 2;

        public FileSizeSuffix FileSizeLimitSuffix { get; set; }

        /// <summary>
        /// Filled by the constructor before FileSizeLimitSuffix indexes into it, so those two steps
        /// must keep that order.
        /// </summary>
        public List<FileSizeSuffix> FileSizeSuffixes { get; } = new List<FileSizeSuffix>();

        public Filesystem Filesystem { get; }

        public bool MailSend { get; set; }

        public string MailBody { get; set; } = string.Empty;

        public string MailRecipients { get; set; } = string.Empty;

        public string MailSubject { get; set; } = string.Empty;

        public bool NotifyUpload { get; set; }

        public string Passphrase { get; set; } = string.Empty;

        public string PassphraseConfirm { get; set; } = string.Empty;

        public bool Password { get; set; }

        public bool PasswordRequired { get; }

        public Path Path { get; }

        public bool RevealUploadedFiles { get; set; }

        public bool ShowAuthorRealName { get; set; }

        public bool ShowAuthorUsername { get; set; }

        public bool SMSEnabled { get; }

        public string SMSRecipients { get; set; } = string.Empty;

    }
}
