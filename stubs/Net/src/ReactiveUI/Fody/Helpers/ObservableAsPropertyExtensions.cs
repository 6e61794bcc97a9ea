// Stand-in for ReactiveUI.Fody: ToPropertyEx writes each value into the auto-property's backing field, which Fody would have woven.
using System;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;

namespace ReactiveUI.Fody.Helpers
{
    public static class ObservableAsPropertyExtensions
    {
        public static ObservableAsPropertyHelper<TRet> ToPropertyEx<TObj, TRet>(this IObservable<TRet> item, TObj source,
            Expression<Func<TObj, TRet>> property, TRet initialValue = default, bool deferSubscription = false,
            IScheduler scheduler = null) where TObj : ReactiveObject
        {
            var info = (PropertyInfo)((MemberExpression)property.Body).Member;
            var field = info.DeclaringType.GetField($"<{info.Name}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)
                ?? throw new ArgumentException($"Backing field not found for {info}");
            field.SetValue(source, initialValue);
            // Unlike Fody's woven getter, this getter never reads the helper's Value, so with
            // deferSubscription the property keeps initialValue until something reads it.
            return item.Do(v => field.SetValue(source, v)).ToProperty(source, property, initialValue, deferSubscription, scheduler);
        }

        public static ObservableAsPropertyHelper<TRet> ToPropertyEx<TObj, TRet>(this IObservable<TRet> item, TObj source,
            Expression<Func<TObj, TRet>> property, bool deferSubscription, IScheduler scheduler = null) where TObj : ReactiveObject =>
            item.ToPropertyEx(source, property, default, deferSubscription, scheduler);
    }
}
