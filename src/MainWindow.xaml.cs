/*
 * Main window that exposes its connection LEDs and link button through static fields and turns
 * window events into messenger notifications. Loading sends SoftwareInitial; closing sends
 * CloseSoftware and then shuts the application down. The link button toggles the shared
 * ConnectionModel between scanning for a device and disconnecting. Page buttons send MoveToPage
 * with the page type taken from their Tag.
 */
using DCS_100.Model;
using Lib.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DCS_100
{
    /// <summary>
    /// 主控制窗口; 连接指示灯和连接按钮由 MainDeviceManager 通过静态字段设置
    /// </summary>
    public partial class MainWindow : Window
    {
        public static CLed Led;

        public static CLed Led2;

        public static Button _Link;

        public MainWindow()
        {
            InitializeComponent();
            // These statics are assigned only here, so they hold null until a MainWindow is built
            // and afterwards refer to the most recent one.
            Led = LinkLed;
            Led2 = LinkLed2;
            _Link = LinkButton;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.SoftwareInitial);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.CloseSoftware);
            // Calling Shutdown after the notify lets CloseSoftware handlers run before the
            // application exits.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 摄像机页和幻灯片页: 按钮的 Tag 是页面类型
        /// </summary>
        private void MoveToPage_Click(object sender, RoutedEventArgs e)
        {
            ViewModelCommunication.MyMessager.Notify(ViewModelCommunication.MoveToPage, (PageType)((Button)sender).Tag);
        }

        /// <summary>
        /// 报表设置对话框
        /// </summary>
        private void Report_Click(object sender, RoutedEventArgs e)
        {
            new ReportSetting { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// 未连接时搜索设备, 已连接时断开
        /// </summary>
        private void LinkButton_Click(object sender, RoutedEventArgs e)
        {
            ConnectionModel connectionModel = SystemModel.GetInstance().ConnectionModel;
            if (connectionModel.OnConnected)
                connectionModel.Disconnect();
            else
                connectionModel.DeviceScaner.startScan();
        }
    }
}
