// Stand-in for Liferay Nativity (the control class is named by the factory.nativitycontrol.class preference).
using System;
using ch.cyberduck.core.preferences;

namespace com.liferay.nativity.control
{
    public static class NativityControlFactory
    {
        public static NativityControl get() =>
            (NativityControl)Activator.CreateInstance(Type.GetType(PreferencesFactory.get().getProperty("factory.nativitycontrol.class"), true));
    }
}
