/*
 * Code-behind for the device management page: it loads its XAML, implements ICanMove with the
 * fixed DeviceManagement type, and answers the "toMain" message by touching the device list on the
 * UI thread.
 */
using System.Windows;
using System.Windows.Controls;
using DCS_100.BasicClass;
using DCS_100.Model;
using DCS_100.VM;
using CommLibrary.Devices;
using CommLibrary.MessageCenter;
using DCS_100.MinorPage;
using DCS_100.MyDatas;

namespace DCS_100.MainPage
{
    public partial class DeviceManagement : Page, ICanMove
    {
        public DeviceManagement()
        {
            InitializeComponent();

            // Subscribes through the shared messenger, so any sender that notifies "toMain"
            // reaches ToMain on this page.
            ViewModelCommunication.MyMessager.Register("toMain", ToMain);
        }

        public bool CanMoveForward { get; set; }

        public bool CanMoveBackward { get; set; }

        public int ForwardIndex { get; set; }

        public int BackwardIndex { get; set; }

        public PageType PageType => PageType.DeviceManagement;


        private void ToMain()
        {
            // Queued on the page's dispatcher at Normal priority, so the list is read on the UI
            // thread and the sender does not wait.
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new System.Threading.ThreadStart(
                    delegate ()
                    {
                        int temp = DevList.Items.Count;//从右侧界面返回，重新刷一下数据
                    }));
        }

    }
}
