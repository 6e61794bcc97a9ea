// Stand-in for ReactiveUI.WPF: observes a dependency property of a WPF object for WhenAny and bindings.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;

namespace ReactiveUI
{
    public class DependencyObjectObservableForProperty : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false) =>
            IsDependencyObject(type) && HasDependencyProperty(type, propertyName) ? 4 : 0;

        private static bool IsDependencyObject(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                if (type.FullName == "System.Windows.DependencyObject") return true;
            }
            return false;
        }

        private static bool HasDependencyProperty(Type type, string propertyName) => GetDependencyProperty(type, propertyName) != null;

        public IObservable<IObservedChange<object, object>> GetNotificationForProperty(object sender, System.Linq.Expressions.Expression expression,
            string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            var type = sender.GetType();
            var descriptor = DependencyPropertyDescriptor.FromProperty(GetDependencyProperty(type, propertyName), type);
            return Observable.Create<IObservedChange<object, object>>(observer => {
                EventHandler handler = (s, e) => observer.OnNext(new ObservedChange<object, object>(sender, expression, default));
                descriptor.AddValueChanged(sender, handler);
                return Disposable.Create(() => descriptor.RemoveValueChanged(sender, handler));
            });
        }

        private static DependencyProperty GetDependencyProperty(Type type, string propertyName) =>
            (DependencyProperty)type.GetFields(BindingFlags.FlattenHierarchy | BindingFlags.Static | BindingFlags.Public)
                .FirstOrDefault(f => f.Name == propertyName + "Property")?.GetValue(null);
    }
}
