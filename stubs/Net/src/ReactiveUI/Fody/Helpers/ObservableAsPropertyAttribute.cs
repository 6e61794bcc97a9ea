// Stand-in for ReactiveUI.Fody: marks a getter-only auto-property that ToPropertyEx feeds (no weaving here).
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class ObservableAsPropertyAttribute : Attribute
    {
    }
}
