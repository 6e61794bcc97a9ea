// Stand-in for the ch.cyberduck core library (the reveal class is named by a preference; else the shell opens the folder).
using System;
using System.ComponentModel;
using System.Diagnostics;
using ch.cyberduck.core.preferences;

namespace ch.cyberduck.core.local
{
    public static class RevealServiceFactory
    {
        public static RevealService get()
        {
            var name = PreferencesFactory.get().getProperty("factory.reveal.class");
            var type = name == null ? null : Type.GetType(name);
            return type == null ? new ShellRevealService() : (RevealService)Activator.CreateInstance(type);
        }

        private sealed class ShellRevealService : RevealService
        {
            public bool reveal(Local file) => reveal(file, true);

            public bool reveal(Local file, bool select)
            {
                try
                {
                    var folder = file.isDirectory() ? file : file.getParent();
                    return Process.Start(new ProcessStartInfo(folder.getAbsolute()) { UseShellExecute = true }) != null;
                }
                catch (Win32Exception)
                {
                    return false;
                }
            }
        }
    }
}
