// The icon file shown for a protocol on mounted volumes and sync folders.
namespace Ch.Renrinix.Mountainduck.Core.Fs
{
    public interface IMountIconService
    {
        string IconPath(ch.cyberduck.core.Protocol protocol);

        string CopyIconProperty(string property) => ch.cyberduck.core.preferences.PreferencesFactory.get().getProperty(property);
    }
}
