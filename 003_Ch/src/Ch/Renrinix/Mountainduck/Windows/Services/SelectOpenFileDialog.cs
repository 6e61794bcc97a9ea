/*
 * Every property passes through to one OpenFileDialog held for the object's lifetime, so settings
 * and the last chosen file persist between calls.
 */
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using Microsoft.Win32;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// Asks for a file to open with the system file dialog.
    /// </summary>
    public class SelectOpenFileDialog : ISelectFileService
    {
        private readonly OpenFileDialog dialog = new OpenFileDialog();

        public string FileName { get => dialog.FileName; set => dialog.FileName = value; }

        public string Filter { get => dialog.Filter; set => dialog.Filter = value; }

        public int FilterIndex { get => dialog.FilterIndex; set => dialog.FilterIndex = value; }

        public string InitialDirectory { get => dialog.InitialDirectory; set => dialog.InitialDirectory = value; }

        public string Title { get => dialog.Title; set => dialog.Title = value; }

        /// <summary>
        /// Blocks modally; returns true when a file was chosen, whose path is then in FileName, and
        /// false on cancel.
        /// </summary>
        public bool? ShowDialog() => dialog.ShowDialog();
    }
}
