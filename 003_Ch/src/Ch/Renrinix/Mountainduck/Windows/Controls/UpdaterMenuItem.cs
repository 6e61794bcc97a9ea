/*
 * A menu item stays hidden until the update checker reports an available update, then shows the
 * new version with an install-and-relaunch prompt. The checker calls handle, which marshals onto
 * the control's dispatcher so the header and visibility change on the UI thread. Clicking the item
 * passes control back to the checker.
 */
using ch.renrinix.mountainduck.windows.i18n;
using System.Windows;
using System.Windows.Controls;

namespace Ch.Renrinix.Mountainduck.Windows.Controls
{
    class UpdaterMenuItem
        : MenuItem, ch.cyberduck.core.updater.UpdateChecker.Handler
    {
        private readonly ch.cyberduck.core.updater.UpdateChecker updater;

        public UpdaterMenuItem(ch.cyberduck.core.updater.UpdateChecker updater)
        {
            this.updater = updater;

            // Collapsed takes no room in the menu, so the item is absent until WithUpdate runs.
            Visibility = Visibility.Collapsed;
            AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnClicked));
        }

        public bool handle(ch.cyberduck.core.updater.UpdateChecker.Update update)
        {
            // Invoke is synchronous, so handle returns only after the header has been updated.
            Dispatcher.Invoke(() => {this.WithUpdate(update); });
            return false;
        }

        public void quit() { }

        private void WithUpdate(ch.cyberduck.core.updater.UpdateChecker.Update update)
        {
            this.Header = string.Format(UpdaterStrings.VersionP1IsNowAvailable, update.getDisplayVersionString()) + ". " + UpdaterStrings.InstallAndRelaunch + "…";
            this.Visibility = Visibility.Visible;
        }

        private void OnClicked(object sender, RoutedEventArgs e)
        {
            updater.check(false);
        }
    }
}
