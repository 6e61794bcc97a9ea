/*
 * Drives the system tray icon and its context menu. The constructor attaches a command to each
 * fixed menu item. Menu yields those items in display order, with the quota and help entries gated
 * by boolean preferences. Show sets the icon and subscribes to platform color changes, so the icon
 * is reloaded each time that event fires. Disposal detaches the handler and disposes the taskbar
 * icon.
 */
using Ch.Cyberduck.Core.Refresh.Services;
using Hardcodet.Wpf.TaskbarNotification;
using org.apache.logging.log4j;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using ch.renrinix.mountainduck.windows.i18n;
using ch.renrinix.mountainduck.windows.Services;
using ch.renrinix.mountainduck.windows.Services.Interfaces;
using java.util;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;

namespace ch.renrinix.mountainduck.windows.Controller
{
    public class TrayController : AppController
    {
        /// <summary>
        /// Owned by this controller: OnDispose disposes it, so it must not be used after disposal.
        /// </summary>
        public TaskbarIcon TaskbarIcon { get; }

        public sealed override Logger Log { get; } = LogManager.getLogger(nameof(TrayController));

        private readonly IAppService appService;
        private readonly IconIconProvider iconProvider;
        private readonly PlatformColorProvider platformColorProvider;
        private readonly MenuItem AboutMenuItem = new MenuItem { Header = Localization.About };
        private readonly MenuItem HelpMenuItem = new MenuItem { Header = MainStrings.Help };
        private readonly MenuItem ExtendQuotaMenuItem = new MenuItem { Header = DiskStrings.ExtendQuota };
        private readonly MenuItem PreferencesMenuItem = new MenuItem { Header = MainStrings.Preferences };
        private readonly MenuItem QuitMenuItem = new MenuItem { Header = LocalizableStrings.Exit };

        private int openedWindows;

        /// <summary>
        /// Commands are attached once here, so every enumeration of Menu hands out the same
        /// MenuItem instances with their commands already bound.
        /// </summary>
        public TrayController(TaskbarIcon taskbarIcon, PlatformColorProvider platformColorProvider, IconIconProvider iconProvider, IAppService appService)
        {
            this.TaskbarIcon = taskbarIcon;
            this.platformColorProvider = platformColorProvider;
            this.iconProvider = iconProvider;
            this.appService = appService;
            
            AboutMenuItem.Command = new AboutWindowCommand();
            ExtendQuotaMenuItem.Command = new ExtendQuotaCommand();
            HelpMenuItem.Command = new HelpCommand();
            PreferencesMenuItem.Command = new PreferencesCommand();
            QuitMenuItem.Command = new ShutdownCommand();
        }

        /// <summary>
        /// This is an iterator, so the preferences are read each time the sequence is enumerated,
        /// not when Menu is called. With both flags false the result is About, Preferences, a
        /// separator and Quit.
        /// </summary>
        public IEnumerable Menu()
        {
            yield return AboutMenuItem;
            if (Preferences.getBoolean("menu.quota.enable"))
            {
                yield return ExtendQuotaMenuItem;
            }
            yield return PreferencesMenuItem;
            if (Preferences.getBoolean("menu.help.enable"))
            {
                yield return HelpMenuItem;
            }
            // A fresh Separator is built on every enumeration, unlike the cached menu items.
            yield return new Separator();
            yield return QuitMenuItem;
        }

        /// <summary>
        /// The icon is set before subscribing, so it is correct even if no color change ever fires.
        /// Calling Show twice would attach the handler twice.
        /// </summary>
        public void Show()
        {
            SetTaskbarIcon();
            platformColorProvider.PlatformColorChanged += PlatformColorProvider_PlatformColorChanged;
        }

        /// <summary>
        /// The event handler is detached only on the disposing path, but the taskbar icon is
        /// disposed on both paths.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (disposing)
            {
                platformColorProvider.PlatformColorChanged -= PlatformColorProvider_PlatformColorChanged;
            }
            TaskbarIcon.Dispose();
        }

        private void PlatformColorProvider_PlatformColorChanged(object sender, EventArgs e)
        {
            SetTaskbarIcon();
        }

        /// <summary>
        /// The resource path is the platform's tray base path plus "/app-" plus the idle index
        /// preference. A base path "tray" and index "2" give "tray/app-2".
        /// </summary>
        private void SetTaskbarIcon()
        {
            TaskbarIcon.Icon = iconProvider.GetResource(platformColorProvider.BaseTrayPath + "/app-" + Preferences.getProperty("app.icon.idle.index"));
        }
    }
}
