/*
 * Overlays a styled text label on an adorned element. The single text block is measured and
 * arranged to fill the whole space the adorner layer gives it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ch.renrinix.mountainduck.windows.Views.Adorner
{
    public class TextBlockAdorner : System.Windows.Documents.Adorner
    {
        private readonly TextBlock adornerTextBlock;

        protected override int VisualChildrenCount => 1;

        public TextBlockAdorner(UIElement adornedElement, string label, Style labelStyle) : base(adornedElement)
        {
            adornerTextBlock = new TextBlock
            {
                Style = labelStyle,
                Text = label,
            };
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The label receives the full final size and reports it back, so it covers the adorned
            // element's area.
            adornerTextBlock.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            // The text block is the only visual child, matching a child count of one.
            return adornerTextBlock;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            adornerTextBlock.Measure(constraint);
            // The adorner claims the whole constraint rather than the text's own desired size.
            return constraint;
        }
    }
}
