/*
 * Folds several bound values into one Visibility. The boolean inputs are combined with And or Or,
 * and the result is passed through the configured BooleanToVisibilityConverter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ch.renrinix.mountainduck.windows.Views
{
	public class CombineToVisibilityConverter : DependencyObject, IMultiValueConverter
	{
		public static readonly DependencyProperty
			ConverterProperty = DependencyProperty.Register("Converter", typeof(BooleanToVisibilityConverter), typeof(CombineToVisibilityConverter));

		public BooleanToVisibilityConverter Converter
		{
			get => (BooleanToVisibilityConverter) GetValue(ConverterProperty);
			set => SetValue(ConverterProperty, value);
		}

		public EvaluationMethod Method { get; set; }

		public enum EvaluationMethod
		{
			And,
			Or
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			switch (Method)
			{
				case EvaluationMethod.And:
					// OfType drops non-bool inputs. For example, [true, "x", false] gives false
					// with And and true with Or. With no bools at all, And gives true and Or gives
					// false. A null Converter returns null.
					return Converter?.Convert(values.OfType<bool>().All(x => x), targetType, parameter, culture);
				case EvaluationMethod.Or:
					return Converter?.Convert(values.OfType<bool>().Any(x => x), targetType, parameter, culture);
			}

			return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
