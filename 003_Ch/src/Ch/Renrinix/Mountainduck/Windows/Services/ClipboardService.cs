/*
 * Puts plain text or URL content on the Windows clipboard, ignores blank content, and rejects any
 * other pasteboard type with LocalAccessDeniedException.
 */
using System;
using System.Threading;
using System.Windows;
using ch.cyberduck.core.exception;
using ch.renrinix.mountainduck.service;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// Clipboard service to copy text to the clipboard.
    /// </summary>
    public class ClipboardService : PasteboardService
    {
        /// <summary>Clipboard is currently being used.</summary>
        private const uint CLIPBRD_E_CANT_OPEN = 0x800401D0;
        public void add(PasteboardService.Type type, string content)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                return;
            }
            
            if (type == PasteboardService.Type.@string || type == PasteboardService.Type.url)
            {
                // The WPF clipboard needs a single-threaded apartment thread, so the text is set
                // on a new STA thread whichever thread calls this method.
                var thread = new Thread(() =>
                    {
                        try
                        {
                            Clipboard.SetText(content);
                        }
                        catch (Exception ex)
                        {
                            Logger.error("Failed to set clipboard to value " + content, ex);
                        }
                    });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // Join makes the call synchronous: it returns only after the clipboard was set or
                // the failure was logged, and clipboard exceptions never reach the caller.
                thread.Join();
                return;
            }

            throw new LocalAccessDeniedException($"Unsupported pasteboard type {type}");
        }

        public static Logger Logger { get; } = LogManager.getLogger(typeof(ClipboardService).AssemblyQualifiedName);
    }
}
