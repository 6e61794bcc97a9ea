/*
 * Registers the view for each of ten bookmark view model types as an IViewFor service. A lookup by
 * view model type then yields the matching mixin control.
 */
using ch.renrinix.mountainduck.windows.ViewModels.BookmarkViewModels;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;

namespace ch.renrinix.mountainduck.windows.Views.BookmarkVolumeViewMixins
{
    public static class Services
    {
        /// <summary>
        /// Registered as transient so each resolve gets a new control, because one WPF element
        /// cannot sit in two parents at once.
        /// </summary>
        public static void RegisterBookmarkVolumeViews(IServiceCollection container)
        {
            container.AddTransient<IViewFor<ProtocolSelectorViewModel>, ProtocolSelectorMixin>();
            container.AddTransient<IViewFor<NicknameViewModel>, NicknameMixin>();
            container.AddTransient<IViewFor<LabelsViewModel>, LabelsMixin>();
            container.AddTransient<IViewFor<URLDisplayViewModel>, URLDisplayMixin>();
            container.AddTransient<IViewFor<ServerViewModel>, ServerMixin>();
            container.AddTransient<IViewFor<CredentialsViewModel>, CredentialsMixin>();
            container.AddTransient<IViewFor<PathViewModel>, PathMixin>();
            container.AddTransient<IViewFor<EncodingViewModel>, EncodingMixin>();
            container.AddTransient<IViewFor<TimezoneViewModel>, TimezoneMixin>();
            container.AddTransient<IViewFor<MountOptionsViewModel>, MountOptionsMixin>();
        }
    }
}
