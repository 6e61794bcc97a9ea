/*
 * Turns autostart at user login on and off through the current user's Run registry key. The
 * application name is used as the value name and its identifier as the data. Both operations catch
 * any exception, log it as a warning and return false. They return true on success.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.cyberduck.core.preferences;
using java.util;
using Microsoft.Win32;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.windows.Services
{
    class WindowsApplicationLoginRegistry : ApplicationLoginRegistry
    {
        public const string RunKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
        private static readonly Logger log = LogManager.getLogger(typeof(WindowsApplicationLoginRegistry).FullName);

        public bool register(Application application)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, true))
                {
                    // Overwrites any existing value of the same name, so registering twice leaves
                    // a single entry.
                    key.SetValue(application.getName(), application.getIdentifier());
                }
                return true;
            }
            catch (Exception e)
            {
                log.warn("Failure enabling autostart: " + e.Message);
                return false;
            }
        }

        public bool unregister(Application application)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKey, true))
                {
                    // The false argument makes a missing value not an error, so unregistering an
                    // application that was never registered still returns true.
                    key.DeleteValue(application.getName(), false);
                }
                return true;
            }
            catch (Exception e)
            {
                log.warn("Failure disabling autostart: " + e.Message);
                return false;
            }
        }
    }
}
