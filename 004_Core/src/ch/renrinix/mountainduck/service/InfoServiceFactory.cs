/*
 * Creates the info service whose type name is set in the factory.infoservice.class preference, as
 * a new instance on each call, through the type's parameterless constructor. An unset or
 * unresolvable name throws InvalidOperationException.
 */
using System;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.service
{
    public static class InfoServiceFactory
    {
        public static InfoService get()
        {
            var name = PreferencesFactory.get().getProperty("factory.infoservice.class");
            var type = name == null ? null : Type.GetType(name);
            if (type == null)
            {
                throw new InvalidOperationException($"No info service {name}");
            }
            return (InfoService)Activator.CreateInstance(type);
        }
    }
}
