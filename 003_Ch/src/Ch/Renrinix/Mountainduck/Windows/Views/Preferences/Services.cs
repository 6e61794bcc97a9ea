/*
 * Registers the General preferences page for dependency injection, giving a new instance on each
 * request.
 */
using Microsoft.Extensions.DependencyInjection;

namespace ch.renrinix.mountainduck.windows.Views.Preferences
{
    public static class Services
    {
        public static void RegisterPreferencesViews(IServiceCollection container)
        {
            container.AddTransient<GeneralPage>();
        }
    }
}
