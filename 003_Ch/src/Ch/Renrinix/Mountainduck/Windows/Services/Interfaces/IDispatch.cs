/*
 * Contract to run an Action, or a Delegate with arguments, through Invoke or InvokeAsync.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface IDispatch
    {
        void Invoke(Action a);

        void Invoke(Delegate d, params object[] p);

        void InvokeAsync(Action a);

        void InvokeAsync(Delegate d, params object[] p);
    }
}
