/*
 * Writes a minidump of the running process into the application support directory when a thread
 * dump is requested. dump chooses the file, and the nested helper writes it through the Win32
 * MiniDumpWriteDump call, deleting a partial file on failure; failures inside either try are
 * logged rather than thrown.
 */
using ch.cyberduck.core.preferences;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.service;
using org.apache.logging.log4j;
using System.Diagnostics;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.System.Diagnostics.Debug;

namespace ch.renrinix.mountainduck.windows.Services {
    public class MiniDumpThreadDumpService : ThreadDumpService {
        private static readonly Logger logger = LogManager.getLogger(typeof(MiniDumpThreadDumpService).FullName);

        public void dump()
        {
            // Example: an application.name of "My App" gives myapp.dmp; an existing file of that
            // name is overwritten.
            Local dumpFile = LocalFactory.get(SupportDirectoryFinderFactory.get().find(),
              PreferencesFactory.get().getProperty("application.name").ToLower().Replace(" ", "") + ".dmp");
            try {
                MiniDump.CreateMiniDump(dumpFile.getAbsolute());
            } catch (System.Exception exception) {
                logger.warn("Failure writing MiniDump to " + dumpFile.getAbsolute(), exception);
            }
        }

        private static class MiniDump {
            [SecurityCritical]
            [HandleProcessCorruptedStateExceptions]
            public static unsafe void CreateMiniDump(string path) {
                Process process = Process.GetCurrentProcess();
                // The exception information describes the calling thread and the pointers
                // Marshal.GetExceptionPointers returns; ClientPointers marks them as addresses in
                // the dumped process, here the current one.
                MINIDUMP_EXCEPTION_INFORMATION exp = new MINIDUMP_EXCEPTION_INFORMATION {
                    ThreadId = PInvoke.GetCurrentThreadId(),
                    ExceptionPointers = (EXCEPTION_POINTERS*)(void*)Marshal.GetExceptionPointers(),
                    ClientPointers = true
                };

                try {
                    using (FileStream minidump = new FileStream(path, FileMode.Create)) {
                        // A failed write throws, so it is logged and the dump file deleted below.
                        if (!PInvoke.MiniDumpWriteDump(process.SafeHandle, (uint)process.Id,
                          minidump.SafeFileHandle, MINIDUMP_TYPE.MiniDumpNormal, exp, null, null))
                            throw new System.ComponentModel.Win32Exception();
                        minidump.Flush();
                    }
                } catch (System.Exception exception) {
                    logger.error(string.Format("Failure creating minidump file: {0}", exception.Message), exception);
                    try {
                        // A failed write can leave a partial file, so it is removed; a failing
                        // delete is only logged.
                        File.Delete(path);
                    } catch (System.Exception e) {
                        logger.error(string.Format("Failure deleting minidump file: {0}", e.Message), e);
                    }
                }
            }
        }
    }
}
