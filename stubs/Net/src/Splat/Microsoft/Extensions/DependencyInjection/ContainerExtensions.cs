// Stand-in for Splat.Microsoft.Extensions.DependencyInjection: makes a service collection, and later its built provider, Splat's locator.
using System;
using Microsoft.Extensions.DependencyInjection;

namespace Splat.Microsoft.Extensions.DependencyInjection
{
    public static class ContainerExtensions
    {
        public static void UseMicrosoftDependencyResolver(this IServiceCollection serviceCollection) =>
            Locator.SetLocator(new MicrosoftDependencyResolver(serviceCollection));

        public static void UseMicrosoftDependencyResolver(this IServiceProvider serviceProvider)
        {
            if (Locator.CurrentMutable is MicrosoftDependencyResolver resolver) {
                resolver.UpdateContainer(serviceProvider);
            } else {
                Locator.SetLocator(new MicrosoftDependencyResolver(serviceProvider));
            }
        }
    }
}
