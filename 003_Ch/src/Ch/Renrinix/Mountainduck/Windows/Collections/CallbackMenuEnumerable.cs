/*
 * Flattens a factory's possibly nested enumerables into one flat sequence for menu binding,
 * calling the factory afresh on each enumeration so the items reflect current state; Changed
 * raises a Reset so bound views enumerate again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ch.renrinix.mountainduck.windows.Collections
{
    public class CallbackMenuEnumerable : IEnumerable, INotifyCollectionChanged
    {
        private readonly Func<IEnumerable> factory;

        public event NotifyCollectionChangedEventHandler? CollectionChanged;

        public CallbackMenuEnumerable(Func<IEnumerable> factory)
        {
            this.factory = factory;
        }

        public void Changed()
        {
            CollectionChanged?.Invoke(this,
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator GetEnumerator()
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(factory().GetEnumerator());

            // Depth-first walk with an explicit stack: a factory result of [a, [b, c], d] yields
            // a, b, c, d, and an empty nested collection yields nothing.
            while (stack.Count > 0) {
                var enumerator = stack.Pop();

                if (enumerator.MoveNext()) {
                    stack.Push(enumerator);
                    if (enumerator.Current is IEnumerable enumerable) {
                        stack.Push(enumerable.GetEnumerator());
                    } else {
                        yield return enumerator.Current;
                    }
                }
            }
        }
    }
}
