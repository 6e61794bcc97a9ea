// Stand-in for ReactiveUI.WPF: its platform registrations, added to every resolver that Splat's locator is given.
using System.Reactive.Concurrency;
using System.Runtime.CompilerServices;
using Splat;

namespace ReactiveUI.Wpf
{
    public class Registrations
    {
        [ModuleInitializer]
        internal static void Initialize()
        {
            Locator.RegisterResolverCallbackChanged(() => {
                if (Locator.CurrentMutable != null) {
                    new Registrations().Register(Locator.CurrentMutable);
                }
            });
        }

        public void Register(IMutableDependencyResolver resolver)
        {
            // Only three services are registered here; ReactiveUI.WPF also registers others, among
            // them AutoDataTemplateBindingHook as an IPropertyBindingHook.
            resolver.Register(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
            resolver.Register(() => new DependencyObjectObservableForProperty(), typeof(ICreatesObservableForProperty));
            resolver.Register(() => new BooleanToVisibilityTypeConverter(), typeof(IBindingTypeConverter));
            if (!ModeDetector.InUnitTestRunner()) {
                UseDispatcher();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UseDispatcher()
        {
            RxApp.MainThreadScheduler = new WaitForDispatcherScheduler(() => DispatcherScheduler.Current);
            RxApp.TaskpoolScheduler = TaskPoolScheduler.Default;
        }
    }
}
