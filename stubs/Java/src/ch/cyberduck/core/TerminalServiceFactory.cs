// Stand-in for the ch.cyberduck core library (the terminal class is named by the factory.terminalservice.class preference).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core
{
    public static class TerminalServiceFactory
    {
        public static TerminalService get() =>
            (TerminalService)Activator.CreateInstance(Type.GetType(PreferencesFactory.get().getProperty("factory.terminalservice.class"), true));
    }
}
