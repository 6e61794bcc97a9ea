/*
 * Joins the inner selector named selection to this control's two dependency properties. Choosing
 * an entry then updates both the chosen view model and its Protocol, and setting either property
 * from outside moves the selector. The constructor must run InitializeComponent first, because
 * selection only exists after the markup is loaded. The bindings are then made in code with this
 * control as their source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.ViewModels;

namespace ch.renrinix.mountainduck.windows.Controls
{
    /// <summary>
    /// Combined form of a ComboBox and TextBox(es) to display a protocol with its hostname as defined in profiles.
    /// </summary>
    public partial class ProtocolSelection : UserControl, IComponentConnector
    {
        /// <summary>
        /// Binds two way by default, so a binding placed on this property from outside writes the
        /// user's choice back to its source without having to set Mode.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
            typeof(ProtocolViewModel), typeof(ProtocolSelection),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public ProtocolViewModel SelectedItem
        {
            get => (ProtocolViewModel)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public static readonly DependencyProperty SelectedProtocolProperty = DependencyProperty.Register("SelectedProtocol",
            typeof(Protocol), typeof(ProtocolSelection), new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Protocol SelectedProtocol
        {
            get => (Protocol)GetValue(SelectedProtocolProperty);
            set => SetValue(SelectedProtocolProperty, value);
        }

        public ProtocolSelection()
        {
            this.InitializeComponent();
            // SelectedValue is read from each item's Protocol member, so SelectedProtocol follows
            // SelectedItem; for example, choosing an item sets SelectedProtocol to that item's
            // Protocol.
            selection.SetValue(System.Windows.Controls.Primitives.Selector.SelectedValuePathProperty, "Protocol");
            ProtocolSelection.SetBinding(selection, System.Windows.Controls.Primitives.Selector.SelectedItemProperty,
                "SelectedItem", this);
            ProtocolSelection.SetBinding(selection, System.Windows.Controls.Primitives.Selector.SelectedValueProperty,
                "SelectedProtocol", this);
        }

        private static void SetBinding(DependencyObject target, DependencyProperty property, string name,
            object source)
        {
            // The source is read on the UI thread, since it is this control's own dependency
            // properties; TwoWay with PropertyChanged pushes each selection change back at once.
            BindingOperations.SetBinding(target, property, new Binding(name)
            {
                Source = source,
                IsAsync = false,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }
    }
}
