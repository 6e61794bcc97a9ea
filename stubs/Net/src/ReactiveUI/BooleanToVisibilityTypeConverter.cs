// Stand-in for ReactiveUI.WPF: binds a bool to a Visibility and back.
using System;
using System.Windows;

namespace ReactiveUI
{
    public class BooleanToVisibilityTypeConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            (fromType == typeof(bool) && toType == typeof(Visibility)) || (fromType == typeof(Visibility) && toType == typeof(bool)) ? 10 : 0;

        /// <summary>
        /// Ignores conversionHint; ReactiveUI honours BooleanToVisibilityHint.Inverse and
        /// UseHidden.
        /// </summary>
        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            result = toType == typeof(Visibility)
                ? (from is true ? Visibility.Visible : Visibility.Collapsed)
                : from is Visibility.Visible;
            return true;
        }
    }
}
