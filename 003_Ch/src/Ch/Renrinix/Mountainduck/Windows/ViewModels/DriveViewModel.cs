/*
 * Holds one drive-letter choice for display, deriving a root path and a caption from the letter.
 */
using ch.cyberduck.core;
using ReactiveUI;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class DriveViewModel
    {
        public bool Enabled { get; }
        public char Letter { get; }
        public Local Local { get; }
        
        public string Text { get; }

        public DriveViewModel(char letter, bool enabled, string text)
        {
            Letter = letter;
            Enabled = enabled;
            Local = letter != '\0' ? LocalFactory.@get($"{letter}:\\") : null;
            // For 'E' with "Data" the caption is "E: (Data)", and with blank text it is "E:". For
            // '\0' the caption is the text alone and Local stays null.
            Text = letter == '\0' ? text : $"{letter}:{(string.IsNullOrWhiteSpace(text) ? null : $" ({text})")}";
        }
    }
}
