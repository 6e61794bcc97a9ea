using System;
using System.Collections.Generic;
using System.Reflection;
using ch.cyberduck.core.notification;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.windows.Controller.Preferences;
using ch.renrinix.mountainduck.windows.Services;
using Splat;

namespace Tests.Join;

public class FactoryTests
{
    private static Dictionary<string, string> Factories()
    {
        var preferences = new ApplicationPreferences();
        typeof(ApplicationPreferences).GetMethod("setFactories", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(preferences, null);
        return (Dictionary<string, string>)typeof(Preferences).GetField("defaults", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(preferences);
    }

    [Fact]
    public void EveryFactoryKeyWithAnAssemblyQualifiedNameNamesAClassThatExists()
    {
        var factories = Factories();
        Assert.NotEmpty(factories);
        foreach (var (key, name) in factories)
        {
            Assert.Matches("^factory\\..+\\.class$", key);
            if (name.Contains(','))
            {
                var type = Type.GetType(name);
                Assert.True(type is { IsAbstract: false }, $"{key} names {name}");
            }
        }
    }

    [Fact]
    public void NotificationsGoToTheTrayWhereDesktopNotificationsCannotBeSetUp()
    {
        var tray = new TrayNotificationService(null);
        Locator.CurrentMutable.RegisterConstant(new DesktopNotificationService());
        Locator.CurrentMutable.RegisterConstant(tray);
        var cached = typeof(NotificationServiceFactory).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)!;
        var preferences = PreferencesFactory.get();
        var previous = preferences.getProperty("factory.notification.class");
        preferences.setProperty("factory.notification.class", Factories()["factory.notification.class"]);
        cached.SetValue(null, null);
        try
        {
            var service = NotificationServiceFactory.get();
            Assert.IsType<ProxyNotificationService>(service);
            Assert.Same(tray, typeof(ProxyNotificationService).GetField("proxy", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(service));
        }
        finally
        {
            cached.SetValue(null, null);
            preferences.setProperty("factory.notification.class", previous);
        }
    }
}
