/*
 * Code-behind for the camera settings page: it loads its XAML and implements ICanMove with
 * settable navigation flags and indexes and a fixed PageType of CameraSetting.
 */
using System.Windows;
using System.Windows.Controls;
using DCS_100.Model;
using DCS_100.MyDatas;
using DCS_100.MyUserControl;
using CommLibrary.Devices;

namespace DCS_100.MainPage
{
    /// <summary>
    /// CameraManagement.xaml 的交互逻辑
    /// </summary>
    public partial class CameraManagement : Page, ICanMove
    {
        public CameraManagement()
        {
            InitializeComponent();
        }

        public bool CanMoveForward { get; set; }

        public bool CanMoveBackward { get; set; }

        public int ForwardIndex { get; set; }

        public int BackwardIndex { get; set; }

        /// <summary>
        /// Fixed value, so navigation code that reads PageType always sees CameraSetting for this
        /// page.
        /// </summary>
        public PageType PageType => PageType.CameraSetting;
    }
}
