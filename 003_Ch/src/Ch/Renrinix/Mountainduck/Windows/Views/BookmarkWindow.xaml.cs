/*
 * Shows the bookmark editor as a ReactiveUI window. On activation it passes each section of the
 * view model to a matching child view, wires the Apply, Cancel and Connect commands, and routes
 * window closing through the view model. Every binding is registered with the activation
 * disposable, so all of them are torn down when the window deactivates.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using ch.renrinix.mountainduck.windows.ViewModels;
using ReactiveMarbles.ObservableEvents;
using ReactiveUI;

namespace ch.renrinix.mountainduck.windows.Views
{
	/// <summary>
	/// Interaction logic for BookmarkWindow.xaml
	/// </summary>
	public partial class BookmarkWindow : BookmarkWindowBase
	{
		public BookmarkWindow()
		{
			InitializeComponent();
			this.WhenActivated(d =>
			{
				d(this.OneWayBind(ViewModel, vm => vm.Nickname.Name, v => v.Title));
				d(this.OneWayBind(ViewModel, vm => vm.Enabled, v => v.Mixins.IsEnabled));
				d(this.OneWayBind(ViewModel, vm => vm.Protocol, v => v.Protocol.ViewModel));
				d(this.OneWayBind(ViewModel, vm => vm.Nickname, v => v.Nickname.ViewModel));
				d(this.OneWayBind(ViewModel, vm => vm.Labels, v => v.Labels.ViewModel));
				d(this.OneWayBind(ViewModel, vm => vm.URL, v => v.URL.ViewModel));
				d(this.OneWayBind(ViewModel, vm => vm.Server, v => v.Server.ViewModel));
				d(this.OneWayBind(ViewModel, vm => vm.Credentials, v => v.Credentials.ViewModel));
				d(this.OneWayBind(ViewModel, vm => vm.Path, v => v.Path.ViewModel));
				d(this.OneWayBind(ViewModel, vm => vm.Encoding, v => v.Encoding.ViewModel));
				d(this.OneWayBind(ViewModel, vm => vm.Timezone, v => v.Timezone.ViewModel));
				d(this.OneWayBind(ViewModel, vm => vm.MountOptions, v => v.MountOptions.ViewModel));

				d(this.BindCommand(ViewModel, vm => vm.Apply, v => v.Apply));
				d(this.BindCommand(ViewModel, vm => vm.Cancel, v => v.Cancel));
				d(this.BindCommand(ViewModel, vm => vm.Connect, v => v.Connect));
				d(this.OneWayBind(ViewModel, vm => vm.Enabled, v => v.Connect.IsEnabled));
				d(this.OneWayBind(ViewModel, vm => vm.ConnectAvailable, v => v.Connect.Visibility));

				// Every Closing event, however it was raised, invokes the view model's Close
				// command. The event arguments are dropped, so closing is never cancelled here.
				d(this.Events().Closing.Select(_ => Unit.Default).InvokeCommand(ViewModel, vm => vm.Close));
				// When the view model raises its Closing interaction, the handler answers it at
				// once and queues Close on the dispatcher. That close raises the window's Closing
				// event, which fires the Close command above again.
				d(this.BindInteraction(ViewModel, vm => vm.Closing,
					(IInteractionContext<Unit, Unit> c) =>
					{
						c.SetOutput(Unit.Default);
						return Dispatcher.InvokeAsync(Close).Task;
					}));
			});
		}
	}

	/// <summary>
	/// Gives XAML a non-generic base type to name, since the generic ReactiveWindow cannot be
	/// written directly as a XAML root.
	/// </summary>
	public abstract class BookmarkWindowBase : ReactiveWindow<BookmarkViewModel> { }
}
