// Stand-in for the ch.cyberduck core library (the scheme handler class is named by the factory.schemehandler.class preference).
using System;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.urlhandler
{
    public static class SchemeHandlerFactory
    {
        public static SchemeHandler get() =>
            (SchemeHandler)Activator.CreateInstance(Type.GetType(PreferencesFactory.get().getProperty("factory.schemehandler.class"), true));
    }
}
