/*
 * Code-behind for a secondary window that, on load, fills the second screen as a borderless
 * maximized window; closing it only hides it and clears the shared play-window flag, so the same
 * instance can be shown again.
 */
using System.ComponentModel;
using System.Windows;
using DCS_100.MyDatas;
using DCS_100.Model;
using DCS_100.MyInformations;

namespace DCS_100
{
	/// <summary>
	/// MinorWindow.xaml 的互動邏輯
	/// </summary>
	public partial class MinorWindow : Window
	{
		public MinorWindow()
		{
			InitializeComponent();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			//取消屬性顯示 改為隱藏
			e.Cancel = true;
			SystemModel.GetInstance().PlayWindowVisible = false;
			Hide();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			//刷新過後無第二個螢幕 隱藏視窗
			if(!ScreenInformation.RefreshScreensInfo())
			{
				MessageBox.Show("Screen Error");
				Hide();
				return;
			}
			WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
			// Index 1 is the second screen, read only after the refresh above reported success.
			Top = ScreenInformation.Screens[1].WorkingArea.Top;
			Left = ScreenInformation.Screens[1].WorkingArea.Left;
			// Style and state go to bordered Normal first, then to borderless Maximized, so the
			// maximize is applied after the position set above.
			WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
			WindowState = System.Windows.WindowState.Normal;
			WindowStyle = System.Windows.WindowStyle.None;
			WindowState = System.Windows.WindowState.Maximized;
		}
	}
}
