/*
 * Registers a factory interface whose methods are never written by hand. Each resolve builds a
 * DispatchProxy, and each call on it constructs the method's return type from the service provider
 * plus the call's arguments.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace ch.renrinix.mountainduck.windows.ViewModels.Factories
{
    public static class AutoFactory
    {
        public static IServiceCollection AddAutoFactory<TFactory>(this IServiceCollection services) where TFactory : class
        {
            return services.AddTransient(provider =>
            {
                // DispatchProxy requires TFactory to be an interface. The provider is stored on
                // the proxy so later calls can resolve constructor dependencies.
                var factory = DispatchProxy.Create<TFactory, AutoFactoryProxy>();
                ((AutoFactoryProxy)(object)factory).Provider = provider;
                return factory;
            });
        }

        public class AutoFactoryProxy : DispatchProxy
        {
            internal IServiceProvider Provider { get; set; }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                // Null arguments are filtered out, so a null cannot fill a constructor parameter
                // by position. ActivatorUtilities must match every remaining argument by type, and
                // fills the other parameters from the provider.
                return ActivatorUtilities.CreateInstance(Provider, method.ReturnType, args.Where(a => a != null).ToArray());
            }
        }
    }
}
