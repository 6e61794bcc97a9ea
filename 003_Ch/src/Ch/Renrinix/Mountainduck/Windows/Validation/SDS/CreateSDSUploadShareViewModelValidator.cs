/*
 * Validation rules for the upload-share form. Expiry must not be before today when set, and the
 * password must be on when required. A used password needs a passphrase matched by its
 * confirmation, and sending mail needs recipients.
 */
using ch.renrinix.mountainduck.windows.ViewModels.SDS;
using FluentValidation;
using System;

namespace ch.renrinix.mountainduck.windows.Validation.SDS {
    public class CreateSDSUploadShareViewModelValidator : FluentValidator<CreateSDSUploadShareViewModel> {
        public CreateSDSUploadShareViewModelValidator() {
            this.CascadeMode = CascadeMode.Continue;

            RuleFor(x => x.ExpiryDate).GreaterThanOrEqualTo(x => DateTime.Today).When(x => x.Expires);
            RuleFor(x => x.Password).Equal(true).When(x => x.PasswordRequired);
            RuleFor(x => x.Passphrase).NotEmpty().When(x => x.Password);
            RuleFor(x => x.PassphraseConfirmation).Equal(x => x.Passphrase).Unless(x => string.IsNullOrWhiteSpace(x.Passphrase));
            RuleFor(x => x.MailRecipients).NotEmpty().When(x => x.MailSend);
            // Zero or negative limits fail only while FileSizeLimited is true; otherwise any value
            // passes.
            RuleFor(x => x.FileSizeLimit).GreaterThan(0).When(x => x.FileSizeLimited);
        }
    }
}
