/*
 * Keeps a snapshot of the attached monitors from Windows Forms. Screens stays empty until
 * RefreshScreensInfo runs, and each call replaces the snapshot with the current list.
 */
using System.Windows.Forms;

namespace DCS_100.MyInformations
{
    /// <summary>
    /// 当前显示器信息; 第二个显示器用来显示 MinorWindow
    /// </summary>
    public static class ScreenInformation
    {
        public static Screen[] Screens { get; private set; } = new Screen[0];

        public static int ScreenCount { get { return Screens.Length; } }

        /// <summary>
        /// 重新读取显示器; 有第二个显示器时返回 true
        /// </summary>
        public static bool RefreshScreensInfo()
        {
            Screens = Screen.AllScreens;
            return ScreenCount >= 2;
        }
    }
}
