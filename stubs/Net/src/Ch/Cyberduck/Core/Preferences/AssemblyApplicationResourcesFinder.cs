// Stand-in for the core library's Windows preferences: the program's resources lie beside its assemblies.
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace Ch.Cyberduck.Core.Preferences
{
    public class AssemblyApplicationResourcesFinder : ApplicationResourcesFinder
    {
        public ch.cyberduck.core.Local find() => LocalFactory.get(AppContext.BaseDirectory);
    }
}
