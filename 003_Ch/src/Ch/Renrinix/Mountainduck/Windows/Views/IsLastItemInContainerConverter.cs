/*
 * Returns true when the element's DataContext is the last item of the ItemsControl that generated
 * its container. Conversion is one-way only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ch.renrinix.mountainduck.windows.Views
{
	/// <summary>
	/// https://stackoverflow.com/a/29240363
	/// </summary>
	public class IsLastItemInContainerConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var element = (FrameworkElement) value;
			var container = ItemsControl.ItemsControlFromItemContainer(element);
			// The == here compares object references. If the same item appears more than once, its
			// earlier containers also match.
			return container.ItemContainerGenerator.Items[container.ItemContainerGenerator.Items.Count - 1] == element.DataContext;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
