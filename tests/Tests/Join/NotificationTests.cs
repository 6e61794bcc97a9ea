/*
 * Checks that NotificationServiceFactory, with its class preference pointing at
 * ProxyNotificationService, builds a proxy that forwards to the TrayNotificationService in the
 * locator. The factory's cached instance is cleared before and after, so this test builds a fresh
 * one and later tests don't inherit it.
 */
using System.Reflection;
using ch.cyberduck.core.notification;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Services;
using Splat;

namespace Tests.Join;

// ApplicationPreferences.setFactories can't run here (it names ShareProviderServiceController, whose window constraint needs WPF), so the key is set to the class it names.
public class NotificationTests
{
    [Fact]
    public void NotificationsGoToTheContainersTrayServiceWhereDesktopNotificationsCannotBeSetUp()
    {
        var tray = new TrayNotificationService(null);
        Locator.CurrentMutable.RegisterConstant(new DesktopNotificationService());
        Locator.CurrentMutable.RegisterConstant(tray);
        // The factory keeps what it built in this private static field; while it is set, get
        // returns the old service without reading the preference.
        var cached = typeof(NotificationServiceFactory).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)!;
        var preferences = PreferencesFactory.get();
        var previous = preferences.getProperty("factory.notification.class");
        preferences.setProperty("factory.notification.class", typeof(ProxyNotificationService).AssemblyQualifiedName);
        cached.SetValue(null, null);
        try
        {
            var service = NotificationServiceFactory.get();
            Assert.IsType<ProxyNotificationService>(service);
            // The proxy's private target is the very tray service registered above.
            Assert.Same(tray, typeof(ProxyNotificationService).GetField("proxy", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(service));
        }
        finally
        {
            cached.SetValue(null, null);
            preferences.setProperty("factory.notification.class", previous);
        }
    }
}
