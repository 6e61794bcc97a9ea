/*
 * Wraps a WPF Dispatcher so callers can run work on its thread, either waiting for it (Invoke) or
 * queueing it (InvokeAsync). All four methods ignore null delegates.
 */
using System;
using System.Windows.Threading;
using ch.renrinix.mountainduck.windows.Services.Interfaces;

namespace ch.renrinix.mountainduck.windows.Services
{
    public class AppDispatcher: IDispatch
    {
        private readonly Dispatcher dispatcher;

        public AppDispatcher(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public void Invoke(Action a)
        {
            if (a == null)
            {
                return;
            }
            dispatcher.Invoke(a);
        }

        public void Invoke(Delegate d, params object[] p)
        {
            if (d == null)
            {
                return;
            }
            dispatcher.Invoke(d, p);
        }

        public void InvokeAsync(Action a)
        {
            if (a == null)
            {
                return;
            }
            // The returned DispatcherOperation is dropped, so the caller gets no handle to wait
            // on.
            dispatcher.InvokeAsync(a);
        }

        public void InvokeAsync(Delegate d, params object[] p)
        {
            if (d == null)
            {
                return;
            }

            // The delegate's DynamicInvoke and the arguments are captured in a boxed struct whose
            // Invoke method becomes a parameterless Action, so the call with those arguments
            // happens only when the dispatcher runs it.
            InvokeAsync(new InvokeAsyncState(d.DynamicInvoke, p).Invoke);
        }
        
        private struct InvokeAsyncState
        {
            private readonly Func<object[], object> invoke;
            private readonly object[] p;

            public InvokeAsyncState(Func<object[], object> invoke, object[] p)
            {
                this.invoke = invoke;
                this.p = p;
            }

            public void Invoke()
            {
                invoke.Invoke(p);
            }
        }
    }
}
