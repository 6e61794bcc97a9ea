/*
 * Password prompt over a reactive view model: on load it shows the model's title and reason.
 * Continue copies the typed password into the model and Skip sets Skipped. Both close with a true
 * dialog result, so callers tell them apart by Skipped.
 */
using ch.renrinix.mountainduck.windows.ViewModels;
using ReactiveUI;

namespace ch.renrinix.mountainduck.windows.Views
{
    public partial class PromptPasswordWindow
    {
        public PromptPasswordWindow()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                Title = ViewModel.Title;
                Reason.Text = ViewModel.Reason;
            };
            Continue.Click += (s, e) =>
            {
                ViewModel.Password.Password = Password.Password;
                DialogResult = true;
            };
            Skip.Click += (s, e) =>
            {
                ViewModel.Skipped = true;
                DialogResult = true;
            };
        }
    }

    public abstract class PromptPasswordWindowBase : ReactiveWindow<PromptPasswordViewModel> { }
}
