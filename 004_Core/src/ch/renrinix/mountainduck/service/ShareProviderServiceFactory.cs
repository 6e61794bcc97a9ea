/*
 * Creates the share provider service named by the factory.shareproviderservice.class preference,
 * as a new instance on each call. An unset or unknown name throws InvalidOperationException.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.service
{
    public static class ShareProviderServiceFactory
    {
        public static ShareProviderService get(Controller controller)
        {
            var name = PreferencesFactory.get().getProperty("factory.shareproviderservice.class");
            var type = name == null ? null : Type.GetType(name);
            if (type == null)
            {
                throw new InvalidOperationException($"No share provider service {name}");
            }
            // A constructor taking a Controller is preferred, so that the controller is passed in.
            // Otherwise the parameterless constructor is used and the controller is dropped.
            return (ShareProviderService)(type.GetConstructor(new[] { typeof(Controller) }) != null
                ? Activator.CreateInstance(type, controller)
                : Activator.CreateInstance(type));
        }
    }
}
