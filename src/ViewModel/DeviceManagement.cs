/*
 * Keeps the list of discovered routers and member devices for the device-management view and lets
 * one be chosen as the target of secondary-device commands. Only the SoftwareInitial message is
 * subscribed at construction. Its handler then subscribes to the scan, acknowledgement,
 * member-view, clear and return messages and to the model's FindNewRouterEvent. Routers and
 * members are collected in _TempDeviceList, sorted, and copied into the bound DeviceList, with
 * each member's machine type kept in _DeviceDictionary by ID string. Choosing a non-zero
 * PresentDeviceIndex points MinorData at that device and sends it recall and volume commands.
 */
using DCS_100.BasicClass;
using DCS_100.Model;
using static DCS_100.Model.ViewModelCommunication;
using DCS_100.MyDatas;
using DCS_100.MyInformations;
using CommLibrary;
using LocalizationLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DCS_100.ViewModel
{
    class DeviceManagement : NotificationObject
    {
        #region Searching
        /// <summary>
        /// 搜索状态，作为 <see cref="_Searching"/> 的包装器
        /// </summary>
        public bool Searching
        {
            get
            {
                return _Searching;
            }
            set
            {
                _Searching = value;
                OnPropertyChanged(() => Searching);
            }
        }
        private bool _Searching;
        #endregion

        #region DeviceList
        /// <summary>
        /// 搜索到的设备连接列表，作为 <see cref="_DeviceList"/> 的包装器
        /// </summary>
        public ObservableCollection<DeviceInfo> DeviceList
        {
            get
            {
                return _DeviceList;
            }
            set
            {
                _DeviceList = value;
                OnPropertyChanged(() => DeviceList);
            }
        }
        private ObservableCollection<DeviceInfo> _DeviceList;

        public int PresentDeviceIndex
        {
            get { return _PresentDeviceIndex; }
            set
            {
                // Values below 0 or above DeviceList.Count return without storing or notifying.
                if (value < 0 || value > DeviceList.Count) return;
                _PresentDeviceIndex = value;
                OnPropertyChanged(() => PresentDeviceIndex);

                // Index 0 is stored and announced but sends nothing, which is how ToMain resets
                // the selection. For any other index, the device's ID must be a key in
                // _DeviceDictionary, which only UpdateDeviceList fills, or the lookup throws
                // KeyNotFoundException.
                if (value == 0) return;

                MinorData.DeviceID = DeviceList[PresentDeviceIndex].ID;
                MinorData.MachineType = _DeviceDictionary[DeviceList[PresentDeviceIndex].ID.ToString()];
                // The same zeroed two-byte array goes to both recall commands, and both are sent
                // before the volume command.
                byte[] par = new byte[2];
                MinorData.SecondaryDeviceData.SendCMD_COMPRecall(par);
                MinorData.SecondaryDeviceData.SendCMD_PEQRecall(par);
                MinorData.SecondaryDeviceData.SendCMD_MinorVolumn(31);
            }
        }
        private int _PresentDeviceIndex;

        public bool MembersVisibility
        {
            get { return _MembersVisibility; }
            set
            {
                _MembersVisibility = value;
                OnPropertyChanged(() => MembersVisibility);
            }
        }
        public bool EqualizerVisibility
        {
            get { return _EqualizerVisibility; }
            set
            {
                _EqualizerVisibility = value;
                OnPropertyChanged(() => EqualizerVisibility);
            }
        }
        private bool _EqualizerVisibility = false;
        #endregion

        /// <summary>
        /// Maps a device ID, as a string, to the machine type byte set in UpdateDeviceList: 13 or
        /// 14.
        /// </summary>
        private Dictionary<string, byte> _DeviceDictionary = new Dictionary<string, byte>();
        private bool _MembersVisibility = true;
        /// <summary>
        /// Working list edited by UpdateDeviceList and the router event; DeviceList gets entries
        /// only from it, inside SortingDevice.
        /// </summary>
        private List<DeviceInfo> _TempDeviceList = new List<DeviceInfo>();

        public DeviceManagement()
        {
            DeviceList = new ObservableCollection<DeviceInfo>();
            // Only SoftwareInitial is subscribed here; the remaining handlers stay unsubscribed
            // until that message arrives.
            MyMessager.Register(ViewModelCommunication.SoftwareInitial, InitialConnectEvent);
        }

        #region MyRegion
        /// <summary>
        /// 初始化连接事件
        /// </summary>
        public void InitialConnectEvent()
        {
            // Each call adds another FindNewRouterEvent subscription with +=, so the router
            // handler runs once for every call made here.
            MyMessager.Register<bool>(ViewModelCommunication.ShowMembers, ShowMembersExecute);
            MyMessager.Register(ViewModelCommunication.ReceiveNewACK, UpdateDeviceList);
            MyMessager.Register(ViewModelCommunication.StartScanDevice, StartScanDeviceExecute);
            MyMessager.Register(ViewModelCommunication.StopScanDevice, StopScanDeviceExecute);
            // "Clear" and "toMain" are plain string keys rather than ViewModelCommunication
            // members, so senders must use the same literals.
            MyMessager.Register("Clear", ClearDL);
            MyMessager.Register("toMain", ToMain);
            SystemModel.GetInstance().ConnectionModel.FindNewRouterEvent += DeviceManagementViewModel_FindNewRouterEvent;

            // MembersVisibility and EqualizerVisibility are kept opposite here and in
            // ShowMembersExecute.
            MembersVisibility = true;
            EqualizerVisibility = false;
        }
        void ToMain()
        {
            // Going through the setter with 0 stores the index and notifies, but sends no device
            // commands.
            PresentDeviceIndex = 0;
        }
        /// <summary>
        /// 关闭扫描
        /// </summary>
        private void StopScanDeviceExecute()
        {
            // Invoke runs the block on the UI thread and waits for it, because DeviceList and
            // Searching are bound to the view. The no-device message is shown before Searching is
            // cleared.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (DeviceList.Count == 0)
                {
                    MessageBox.Show(LocalizationManager.GetString("Str_FindNoDevice"));
                }
                Searching = false;
            });
        }
        /// <summary>
        /// 设置Equalizer是否显示
        /// </summary>
        private void ShowMembersExecute(bool obj)
        {
            // A true payload shows the member list and hides the equalizer; false does the
            // reverse.
            MembersVisibility = obj;
            EqualizerVisibility = !obj;
        }
        /// <summary>
        /// 清空列表
        /// </summary>
        private void ClearDL()
        {
            // Only the bound list is cleared. _TempDeviceList and _DeviceDictionary keep their
            // entries, so the next acknowledgement or router event fills DeviceList again.
            DeviceList.Clear();
        }
        /// <summary>
        /// 开始扫描设备
        /// </summary>
        private void StartScanDeviceExecute()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Scanning clears the bound list and the type dictionary but not _TempDeviceList,
                // so a router kept there from before survives into the next UpdateDeviceList.
                Searching = true;
                DeviceList.Clear();
                _DeviceDictionary.Clear();
            });
        }
        private void UpdateDeviceList()
        {
            //查询有无新的设备上线，若有则更新设备列表

            Application.Current.Dispatcher.Invoke(() =>
            {
                SystemModel systemModel = SystemModel.GetInstance();
                // Keeps only the first entry, the router that sorting puts first, and drops the
                // rest, because the members are rebuilt below from OnlineMembers on every
                // acknowledgement. With no router found yet, the first entry is a member and goes
                // too. An empty list skips the loop.
                while (_TempDeviceList.Count > 1)
                {
                    _TempDeviceList.RemoveAt(1);
                }
                if (_TempDeviceList.Count == 1 && !_TempDeviceList[0].IsRouter)
                    _TempDeviceList.Clear();

                // The localized names are read once per call and shared by every member added in
                // the loop.
                string meetingMachineName = LocalizationManager.GetString("Chairmanmachine"), submachineName = LocalizationManager.GetString("Attendancemachine");
                foreach (int id in DeviceData.OnlineMembers)
                {
                    // The member whose id equals PriorityDevice gets type 13 and the chairman
                    // label, and every other member gets 14 and the attendance label. For example,
                    // OnlineMembers {5, 7} with PriorityDevice 7 gives 5 → 14 and 7 → 13.
                    byte machineType = (byte)(id == DeviceData.PriorityDevice ? 13 : 14);
                    _TempDeviceList.Add(new DeviceInfo(id, machineType == 13 ? meetingMachineName : submachineName));
                    // A type is added only when its ID is not yet a key, so an ID keeps its first
                    // recorded type until StartScanDeviceExecute clears the dictionary, even if
                    // PriorityDevice changes.
                    if (!_DeviceDictionary.ContainsKey(id.ToString())) _DeviceDictionary.Add(id.ToString(), machineType);
                }

                SortingDevice();
            });

        }
        private void DeviceManagementViewModel_FindNewRouterEvent(RouterInfo routerInfo, string deviceName)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A new router replaces everything in the working list, members included; members
                // return on the next acknowledgement handled by UpdateDeviceList. No
                // _DeviceDictionary entry is made for the router.
                _TempDeviceList.Clear();
                DeviceInfo modifiedDevice = new DeviceInfo(deviceName, routerInfo.RouterAddr);
                _TempDeviceList.Add(modifiedDevice);
                SortingDevice();

                // Finding a router ends the search state without the no-device message that
                // StopScanDeviceExecute can show.
                Searching = false;
            });

        }
        private void SortingDevice()
        {
            DeviceList.Clear();
            // List.Sort uses DeviceInfo's default comparison. DeviceList has already been cleared
            // and is refilled in that order, raising a collection change for each step.
            _TempDeviceList.Sort();
            foreach (var item in _TempDeviceList)
            {
                DeviceList.Add(item);
            }
        }
        #endregion

    }
}
