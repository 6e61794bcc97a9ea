/*
 * Menu items derive from this abstract base to hold a HostViewModel in a WPF dependency property,
 * so it can be bound and styled, and to expose it to ReactiveUI through both the typed and the
 * untyped IViewFor view model.
 */
using System.Windows;
using System.Windows.Controls;
using ch.renrinix.mountainduck.windows.ViewModels;
using ReactiveUI;

namespace ch.renrinix.mountainduck.windows.Controls
{
    public abstract class HostMenuItemBase : MenuItem, IViewFor<HostViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel", typeof(HostViewModel), typeof(HostMenuItemBase), new PropertyMetadata(default));

        public HostViewModel ViewModel
        {
            get => (HostViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (HostViewModel)value;
        }

        protected HostMenuItemBase()
        {
        }
    }
}
