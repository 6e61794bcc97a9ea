/*
 * Tabbed info window in which each tab's Tag holds a command. The selected tab's command runs when
 * the selection changes or the DataContext changes. On load, the width is sized to fit all tab
 * headers, the height is fixed, and the maximize box is removed.
 */
using ReactiveUI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using WindowsAndMessaging = Windows.Win32.UI.WindowsAndMessaging;
using Windows.Win32.UI.WindowsAndMessaging;
using Windows.Win32;
using Windows.Win32.Foundation;

namespace ch.renrinix.mountainduck.windows.Views
{
	public partial class InfoWindow : Window, IActivatableView
	{
		public InfoWindow()
		{
			InitializeComponent();
			// Deferred so the command runs after the current dispatcher work, not inside the
			// DataContext change itself.
			DataContextChanged += (s, e) => Dispatcher.BeginInvoke(new Action(SelectTab));
		}

		void TabHost_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectionChanged bubbles up from selectors nested inside tabs, so only changes
			// raised by TabHost itself count.
			if (e.OriginalSource == TabHost)
			{
				SelectTab();
			}
		}

		void SelectTab() => ((TabHost.SelectedItem as TabItem)?.Tag as System.Windows.Input.ICommand)?.Execute(null);

		void TabControl_Loaded(object sender, RoutedEventArgs e)
		{
			var tabControl = (TabControl)sender;
			var panel = (UIElement)tabControl.Template.FindName("HeaderPanel", tabControl);
			panel.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
			// The headers are measured without limits to get their full width, then 24 is added
			// with a floor of 400. For example, 450 gives 474, and 300 gives 400.
			MinWidth = Math.Max(panel.DesiredSize.Width + 24, 400);
			Width = MinWidth;
		}

		void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Window is limited to its initializing size
			// https://web.archive.org/web/20230211214900/https://www.geekchamp.com/how-to-remove-resize-grip-from-a-wpf-window
			MinHeight = MaxHeight = Height;
			var hwnd = (HWND)((HwndSource)PresentationSource.FromVisual(this)).Handle;
			var value = CorePInvoke.GetWindowLong(hwnd, WINDOW_LONG_PTR_INDEX.GWL_STYLE);
			// Clearing WS_MAXIMIZEBOX from the window style disables the maximize button.
			CorePInvoke.SetWindowLong(hwnd, WINDOW_LONG_PTR_INDEX.GWL_STYLE, value & ~(int)WindowsAndMessaging.WINDOW_STYLE.WS_MAXIMIZEBOX);
		}
	}
}
