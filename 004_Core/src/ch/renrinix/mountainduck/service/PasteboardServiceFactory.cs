/*
 * Each call resolves the type afresh and builds a new instance through its parameterless
 * constructor. An unset preference, or a name that Type.GetType cannot find, ends in
 * InvalidOperationException.
 */
using System;
using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.service
{
    /// <summary>
    /// Creates the pasteboard service named by the "factory.pasteboardservice.class" preference.
    /// </summary>
    public static class PasteboardServiceFactory
    {
        public static PasteboardService get()
        {
            var name = PreferencesFactory.get().getProperty("factory.pasteboardservice.class");
            var type = name == null ? null : Type.GetType(name);
            if (type == null)
            {
                throw new InvalidOperationException($"No pasteboard service {name}");
            }
            // A type that does not implement PasteboardService fails here with
            // InvalidCastException.
            return (PasteboardService)Activator.CreateInstance(type);
        }
    }
}
