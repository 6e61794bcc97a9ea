/*
 * Adapts a WPF Dispatcher to IDispatch by marshalling actions or arbitrary delegates onto the
 * dispatcher's thread, either blocking until they finish or queuing them. A null callback is
 * ignored instead of being passed on.
 */
using System;
using System.Windows.Controls;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Services.Interfaces;

namespace Ch.Renrinix.Mountainduck.Windows.Services;

public class AppDispatcher : IDispatch
{
    private readonly System.Windows.Threading.Dispatcher dispatcher;

    public AppDispatcher(System.Windows.Threading.Dispatcher dispatcher)
    {
        this.dispatcher = dispatcher;
    }

    public void Invoke(Action a)
    {
        if (a is null) return;
        dispatcher.Invoke(a);
    }

    public void Invoke(Delegate d, params object[] p)
    {
        if (d is null) return;
        dispatcher.Invoke(d, p);
    }

    public void InvokeAsync(Action a)
    {
        if (a is null) return;
        dispatcher.InvokeAsync(a);
    }

    public void InvokeAsync(Delegate d, params object[] p)
    {
        if (d is null) return;
        // The delegate and its arguments are bundled into a struct whose Invoke matches Action, so
        // this call can reuse the Action overload. The value returned by DynamicInvoke is
        // discarded.
        InvokeAsync(new InvokeAsyncState(d.DynamicInvoke, p).Invoke);
    }

    private readonly struct InvokeAsyncState
    {
        private readonly Func<object[],object> invoke;
        private readonly object[] p;
        public InvokeAsyncState(Func<object[],object> invoke, object[] p)
        {
            this.invoke = invoke;
            this.p = p;
        }

        public void Invoke()
        {
            invoke(p);
        }
    }
}
