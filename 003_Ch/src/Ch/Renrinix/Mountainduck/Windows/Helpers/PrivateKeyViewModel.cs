/*
 * A selectable private key entry: the parameterless form stands for no key and shows the localized
 * None name; otherwise the entry shows the key's absolute path.
 */
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.windows.Helpers
{
    public class PrivateKeyViewModel
    {
        public PrivateKeyViewModel()
        {
        }

        public PrivateKeyViewModel(Local local)
        {
            Local = local;
        }

        public Local Local { get; }

        public string Name => Local?.getAbsolute() ?? i18n.LocalizableStrings.None;
    }
}
