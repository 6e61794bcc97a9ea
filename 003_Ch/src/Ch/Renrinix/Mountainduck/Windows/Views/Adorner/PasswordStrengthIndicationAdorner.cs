/*
 * Draws a password strength bar under an adorned element, driven by an integer Value dependency
 * property. The constructor builds a grid holding one progress bar bound to Value. Layout measures
 * the grid at the adorned size and arranges it as a thin strip just below. Each Value change asks
 * the adorner layer to update.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using ch.cyberduck.core;
using static System.Windows.DependencyProperty;
using static System.Windows.FrameworkPropertyMetadataOptions;

namespace ch.renrinix.mountainduck.windows.Views.Adorner
{
    public class PasswordStrengthIndicationAdorner : System.Windows.Documents.Adorner
    {
        /// <summary>
        /// A change to Value re-runs measure and render for this adorner and its parent, and the
        /// callback also refreshes the adorner layer.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = Register(
            name: "Value",
            propertyType: typeof(int),
            ownerType: typeof(PasswordStrengthIndicationAdorner),
            typeMetadata: new FrameworkPropertyMetadata(
                defaultValue: 0, 
                flags: AffectsMeasure | AffectsParentMeasure | AffectsRender, 
                propertyChangedCallback: OnValuePropertyChanged));
        
        private readonly Panel adornerPanel;
        
        private readonly System.Windows.Controls.ProgressBar adornerProgressBar;

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        protected override int VisualChildrenCount => 1;

        public PasswordStrengthIndicationAdorner(UIElement adornedElement, Style style) : base(adornedElement)
        {
            adornerPanel = new Grid();
            
            adornerPanel.Children.Add(adornerProgressBar = new System.Windows.Controls.ProgressBar
            {
                Style = style,
                Minimum = PasswordStrengthValidator.Strength.veryweak.getScore(),
                Maximum = PasswordStrengthValidator.Strength.verystrong.getScore() + 1,
            });
            
            // The bar follows this adorner's Value one way, so callers set only Value and never
            // touch the bar.
            BindingOperations.SetBinding(adornerProgressBar, System.Windows.Controls.ProgressBar.ValueProperty, new Binding("Value")
            {
                Source = this,
                Mode = BindingMode.OneWay,
            });
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var result = base.ArrangeOverride(finalSize);
            // The grid is placed in a strip 5 units high directly below the arranged area and as
            // wide as it, so it sits under the adorned element.
            adornerPanel.Arrange(new Rect(0, result.Height, result.Width, 5));
            return result;
        }

        protected override Visual GetVisualChild(int index)
        {
            // The grid is the only visual child, so it is returned whatever index is asked for.
            return adornerPanel;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var result = base.MeasureOverride(constraint);
            adornerPanel.Measure(result);
            return result;
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The adorner layer of the adorned element is updated so that the bar redraws with the
            // new score.
            AdornerLayer.GetAdornerLayer(((System.Windows.Documents.Adorner)d).AdornedElement).Update();
        }
    }
}
