/*
 * A WebView2 host whose measure pass claims all the space it is offered. On an unbounded axis it
 * falls back to 150 units instead, so an infinite width and 400 height yield 150×400.
 */
using Microsoft.Web.WebView2.Wpf;
using System.Windows;

namespace Ch.Renrinix.Mountainduck.Windows.Controls
{
    public class XamlWebView
        : Microsoft.Web.WebView2.Wpf.WebView2
    {
        protected override Size MeasureOverride(Size constraint)
        {
            // The base measure still runs, but its desired size is ignored.
            base.MeasureOverride(constraint);
            var w = double.IsPositiveInfinity(constraint.Width) ? 150 : constraint.Width;
            var h = double.IsPositiveInfinity(constraint.Height) ? 150 : constraint.Height;
            return new Size(w, h);
        }

        public XamlWebView():base()
        {
        }

    }
}
