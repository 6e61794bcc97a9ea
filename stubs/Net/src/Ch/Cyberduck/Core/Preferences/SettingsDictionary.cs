// Stand-in for the core library's Windows preferences: the settings table kept in the program's user settings.
using System.Collections.Generic;

namespace Ch.Cyberduck.Core.Preferences
{
    public class SettingsDictionary : Dictionary<string, string>
    {
    }
}
