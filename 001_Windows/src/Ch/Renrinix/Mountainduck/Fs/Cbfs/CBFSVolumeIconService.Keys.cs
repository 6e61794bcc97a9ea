using Microsoft.Win32;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs;

public partial class CBFSVolumeIconService
{
    /// <summary>
    /// Opens or creates each key of the path below parent; keys that are created are volatile, so
    /// they go away when the user logs off.
    /// </summary>
    private static bool GetVolatileKey(RegistryKey parent, string[] path, out RegistryKey key)
    {
        key = parent;
        foreach (var name in path)
        {
            var next = key.CreateSubKey(name, true, RegistryOptions.Volatile);
            if (key != parent)
            {
                key.Dispose();
            }
            key = next;
            if (key == null)
            {
                return false;
            }
        }
        return true;
    }
}
