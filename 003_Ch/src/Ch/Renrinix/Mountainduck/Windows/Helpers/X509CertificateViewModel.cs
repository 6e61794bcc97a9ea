/*
 * A selectable certificate alias entry; without an alias it stands for no certificate and shows
 * the localized None name.
 */
namespace ch.renrinix.mountainduck.windows.Helpers
{
    public class X509CertificateViewModel
    {
        public X509CertificateViewModel()
        {
        }

        public X509CertificateViewModel(string alias)
        {
            Value = alias;
        }

        public string Value { get; }

        public string Name => Value ?? i18n.LocalizableStrings.None;
    }
}
