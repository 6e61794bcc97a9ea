/*
 * Carries the data for a password prompt. Password and options are fixed at construction; reason,
 * title, the skipped flag and the window are plain settable properties that raise no
 * notifications.
 */
using System.Windows;
using ch.renrinix.mountainduck.windows.Interop;

namespace ch.renrinix.mountainduck.windows.ViewModels
{
    public class PromptPasswordViewModel
    {
        public PromptPasswordViewModel(PasswordWrapper password, LoginOptionsWrapper options)
        {
            Password = password;
            Options = options;
        }

        public LoginOptionsWrapper Options { get; }

        public PasswordWrapper Password { get; }

        public string Reason { get; set; }

        public bool Skipped { get; set; }

        public string Title { get; set; }

        public Window Window { get; set; }
    }
}
