/*
 * Disk and sync menu texts from the Disk table. Every read asks LocaleFactory for the current
 * locale and translates again, so a changed locale shows at the next access. With no locale or a
 * null answer, the English key is returned.
 */
using System;

namespace ch.renrinix.mountainduck.windows.i18n
{
    public class DiskStrings : Strings
    {
        public static String DeleteOnLocalDisk => Localize("Delete on local disk");

        public static String ExtendQuota => Localize("Extend Quota");

        public static String PauseSync => Localize("Pause Sync");

        public static String RecentFiles => Localize("Recent Files");

        public static String ResumeSync => Localize("Resume Sync");

        public static String SyncInProgress => Localize("Sync in progress");

        public static String SyncPaused => Localize("Sync paused");

        new public static String Localize(String localize)
        {
            return locale?.localize(localize, "Disk") ?? localize;
        }

        new public static String Localize(String format, params String[] args)
        {
            return string.Format(Localize(format), args);
        }
    }
}
