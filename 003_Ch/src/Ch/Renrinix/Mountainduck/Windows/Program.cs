/*
 * Entry point that keeps one running instance. It passes the first command-line argument to an
 * instance already running, and starts the WPF application only when none answers; the new
 * application then handles the argument itself.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Threading;
using ch.renrinix.mountainduck.windows.Services;
using ch.renrinix.mountainduck.windows.Services.Interfaces;

namespace ch.renrinix.mountainduck.windows
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var argument = args.FirstOrDefault();
            try
            {
                // The channel connects on its first call, so a missing running instance is
                // reported from the call made in Forward.
                Forward(Pipes.GetChannelFactory<IMountainDuck>().CreateChannel(), argument);
                return;
            }
            catch (EndpointNotFoundException)
            {
                // No running instance
            }
            var app = new App();
            app.InitializeComponent();
            // Queued at idle priority, so the argument is handled after startup finishes.
            app.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => Forward(app, argument)));
            app.Run();
        }

        internal static void Forward(IMountainDuck instance, string argument)
        {
            if (string.IsNullOrEmpty(argument))
            {
                instance.NewInstance();
            }
            else if (Uri.TryCreate(argument, UriKind.Absolute, out var uri) && !uri.IsFile)
            {
                if (!instance.OAuth(uri))
                {
                    instance.QuickConnect(argument);
                }
            }
            else if (Path.GetExtension(argument).EndsWith("license", StringComparison.OrdinalIgnoreCase))
            {
                instance.RegisterLicense(argument);
            }
            else if (Path.GetExtension(argument).EndsWith("profile", StringComparison.OrdinalIgnoreCase))
            {
                instance.RegisterProfile(argument);
            }
            else
            {
                instance.OpenBookmark(argument);
            }
        }
    }
}
