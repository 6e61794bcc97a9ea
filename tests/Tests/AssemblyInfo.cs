// The tests share the program's global preferences and mount registry, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // WinRT has no COM runtime here: its module object fails in its constructor and would throw again from its finalizer, ending the test host
    // on the next collection, so an empty module stands in place before any test runs and its finalizer is suppressed.
    internal static class WinRTModuleGuard
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Install()
        {
            var type = typeof(WinRT.ActivationFactory).Assembly.GetType("WinRT.WinRTModule")!;
            var module = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            System.GC.SuppressFinalize(module);
            type.GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)!.SetValue(null, module);
        }
    }
}
