// Stand-in for Splat.Microsoft.Extensions.DependencyInjection: Splat's resolver over a service collection, then over the provider built from it.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace Splat.Microsoft.Extensions.DependencyInjection
{
    public class MicrosoftDependencyResolver : IDependencyResolver
    {
        private IServiceCollection services;
        private IServiceProvider provider;
        private bool built;

        public MicrosoftDependencyResolver(IServiceCollection services)
        {
            this.services = services;
        }

        public MicrosoftDependencyResolver(IServiceProvider provider)
        {
            UpdateContainer(provider);
        }

        public void UpdateContainer(IServiceProvider serviceProvider)
        {
            provider = serviceProvider;
            built = true;
        }

        private IServiceProvider Provider => provider ??= services.BuildServiceProvider();

        public object GetService(Type serviceType, string contract = null) => GetServices(serviceType, contract).LastOrDefault();

        public IEnumerable<object> GetServices(Type serviceType, string contract = null)
        {
            var type = serviceType ?? typeof(NullServiceType);
            return (contract == null ? Provider.GetServices(type) : Provider.GetKeyedServices(type, contract)).Where(s => s != null);
        }

        public bool HasRegistration(Type serviceType, string contract = null)
        {
            var type = serviceType ?? typeof(NullServiceType);
            if (built) {
                return contract == null
                    ? Provider.GetService<IServiceProviderIsService>()?.IsService(type) == true
                    : Provider.GetService<IServiceProviderIsKeyedService>()?.IsKeyedService(type, contract) == true;
            }
            return services.Any(d => d.ServiceType == type && Equals(d.ServiceKey, contract));
        }

        public void Register(Func<object> factory, Type serviceType, string contract = null)
        {
            var type = serviceType ?? typeof(NullServiceType);
            Mutable();
            if (contract == null) {
                services.AddTransient(type, _ => factory());
            } else {
                services.AddKeyedTransient(type, contract, (_, _) => factory());
            }
            provider = null;
        }

        public void UnregisterCurrent(Type serviceType, string contract = null)
        {
            var type = serviceType ?? typeof(NullServiceType);
            Mutable();
            var last = services.LastOrDefault(d => d.ServiceType == type && Equals(d.ServiceKey, contract));
            if (last != null) {
                services.Remove(last);
                provider = null;
            }
        }

        public void UnregisterAll(Type serviceType, string contract = null)
        {
            var type = serviceType ?? typeof(NullServiceType);
            Mutable();
            foreach (var d in services.Where(d => d.ServiceType == type && Equals(d.ServiceKey, contract)).ToList()) {
                services.Remove(d);
            }
            provider = null;
        }

        public IDisposable ServiceRegistrationCallback(Type serviceType, string contract, Action<IDisposable> callback) =>
            throw new NotSupportedException("Registration callbacks are not supported by this resolver");

        private void Mutable()
        {
            if (built) {
                throw new InvalidOperationException("The container has been built and cannot be changed");
            }
        }

        public void Dispose()
        {
            (provider as IDisposable)?.Dispose();
        }
    }
}
