/*
 * Backs the download-share form. Each property reads and writes the share model directly, and
 * every setter calls Changed, which raises the notification and revalidates the whole form. The
 * base Create command calls OnCreate only when validation passes.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Model.Shares.SDS;
using ch.renrinix.mountainduck.windows.Validation.SDS;

namespace ch.renrinix.mountainduck.windows.ViewModels.SDS
{
    public class CreateSDSDownloadShareViewModel : CreateSDSShareViewModel<CreateSDSDownloadShareViewModel>
    {
        public CreateSDSDownloadShareViewModel(CreateSDSDownloadShareModel model) : base(new CreateSDSDownloadShareViewModelValidator())
        {
            Model = model;
        }

        public CreateSDSDownloadShareModel Model { get; }

        /// <summary>
        /// Changed takes the property name from the caller, so this raises ExpiryDate and then
        /// validates.
        /// </summary>
        public DateTime ExpiryDate { get => Model.ExpiryDate; set { Model.ExpiryDate = value; Changed(); } }

        public bool Expires { get => Model.Expires; set { Model.Expires = value; Changed(); } }

        public bool Password { get => Model.Password; set { Model.Password = value; Changed(); } }

        /// <summary>
        /// Read-only and never notified, so the view sees only the model's value at the time it
        /// reads.
        /// </summary>
        public bool PasswordRequired => Model.PasswordRequired;

        public string Passphrase { get => Model.Passphrase; set { Model.Passphrase = value; Changed(); } }

        public string PassphraseConfirmation { get => Model.PassphraseConfirm; set { Model.PassphraseConfirm = value; Changed(); } }

        public bool MailSend { get => Model.MailSend; set { Model.MailSend = value; Changed(); } }

        public string MailRecipients { get => Model.MailRecipients; set { Model.MailRecipients = value; Changed(); } }

        protected override void OnCreate()
        {
            // Builds a DownloadShareWorker for the model's path and hands it to Share, which runs
            // it in the background and shows the link or retries through the alert.
            Share(ShareStrings.CreateDownloadShare, Model.Controller, Model.Filesystem,
                new DownloadShareWorker(Model.Path, Model, PasswordCallbackFactory.get(Model.Controller)));
        }
    }
}
