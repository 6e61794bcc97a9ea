/*
 * Asks the user to pick a region for a new folder in a modal prompt on the UI thread. It returns
 * the chosen region, or throws a cancellation exception when the dialog is not confirmed.
 */
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.ViewModels;
using ch.renrinix.mountainduck.windows.Views;
using java.util;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class RegionServiceController : RegionService
    {
        public Location.Name select(Set regions, Location.Name defaultRegion)
        {
            // Calls from other threads re-enter this method through a synchronous dispatcher
            // invoke, so the view is only ever built on the UI thread and the caller still
            // receives the result.
            if (System.Threading.Thread.CurrentThread != System.Windows.Application.Current.Dispatcher.Thread)
            {
                return System.Windows.Application.Current.Dispatcher.Invoke<Location.Name>(() => select(regions, defaultRegion));
            }
            var view = new PromptRegionServiceView();
            var context = (PromptRegionServiceViewModel)view.DataContext;
            context.Title = FolderStrings.Localize("Choose Region");
            context.Reason = FolderStrings.SelectTheRegionForTheNewFolder;
            // The Java region set and the default selection are applied to the view model before
            // the dialog opens.
            context.JavaLocations.Source = regions;
            context.SelectedLocation = defaultRegion;
            context.Locations.Reset();
            context.Invalidate();
            // ShowDialog returns a nullable bool. Both false and null count as cancelled.
            if (true != view.ShowDialog())
            {
                throw new ConnectionCanceledException();
            }
            return context.SelectedLocation;
        }
    }
}
