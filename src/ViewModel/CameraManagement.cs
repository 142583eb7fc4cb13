/*
 * View model for a camera control panel. It keeps a five-byte camera setting, turns button
 * commands into short byte packets, and hands them to MainData.DCS100data to send. Direction,
 * zoom, focus and iris buttons send three bytes: the protocol code, a command code and the camera
 * address. The command code comes from the IProtocolType object picked by ProtocolTypeIndex, and
 * preset buttons also put the selected preset index in the second byte. Choosing a protocol swaps
 * the speed list, restores that protocol's stored speed and marks the next Setting press to be
 * skipped. A CameraPreset message rebuilds a map from preset key to camera label, which
 * PresetIndex reads to fill CameraIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Diagnostics;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;

using DCS_100.BasicClass;
using DCS_100.Model;
using DCS_100.MyDatas;
using ExtendedString;
using LocalizationLib;

namespace DCS_100.ViewModel
{
    /// <summary>
    /// The bound properties and every send method share one CameraSetting array, so a packet is
    /// built from the property values at the moment its button is pressed.
    /// </summary>
    public class CameraManagement : NotificationObject
    {
        /// <summary>
        /// Slots: 0 serial type index, 1 camera address (1-based), 2 protocol code (1 for PELCO_D,
        /// 3 for VISCA), 3 stored PELCO_D speed, 4 stored VISCA speed. Setting sends all five at
        /// once, and the default serial index 1 picks "485RS" from SerialType.
        /// </summary>
        byte[] CameraSetting = { 1, 1, 1, 30, 10 };
        byte[] _MySpeed;
        /// <summary>
        /// Zero-based picker index; the 1-based address that is actually sent is kept in
        /// CameraSetting[1].
        /// </summary>
        byte _CameraAddrIndex;
        byte _SpeedIndex;
        ObservableCollection<string> _Presets;
        byte _PresetIndex;
        string _CameraIndex;
        /// <summary>
        /// Indexed through ProtocolTypeIndex, whose getter gives 0 for PELCO_D and 1 for VISCA.
        /// </summary>
        IProtocolType[] _ProtocolArray = new IProtocolType[3];
        /// <summary>
        /// Set by every protocol change and consumed by the next Setting call.
        /// </summary>
        bool _CanNotSend;
        /// <summary>
        /// True until Setting runs once, so the first press always sends.
        /// </summary>
        bool _IsFirstSetting;

        #region PTZbutton forDE
        /// <summary>
        /// 按上
        /// </summary>
        public RelayCommand UpCommand { get; private set; }
        /// <summary>
        /// 按左
        /// </summary>
        public RelayCommand LeftCommand { get; private set; }
        /// <summary>
        /// 按右
        /// </summary>
        public RelayCommand RightCommand { get; private set; }
        /// <summary>
        /// 按下
        /// </summary>
        public RelayCommand DownCommand { get; private set; }
        /// <summary>
        /// 按停止
        /// </summary>
        public RelayCommand StopCommand { get; private set; }
        /// <summary>
        /// 按設定
        /// </summary>
        public RelayCommand SettingCommand { get; private set; }

        /// <summary>
        /// 按ZoomIn
        /// </summary>
        public RelayCommand ZoomInCommand { get; private set; }
        /// <summary>
        /// 按ZoomOut
        /// </summary>
        public RelayCommand ZoomOutCommand { get; private set; }
        /// <summary>
        /// 按StopZoom
        /// </summary>
        public RelayCommand StopZoomCommand { get; private set; }
        /// <summary>
        /// 按FocusNear
        /// </summary>
        public RelayCommand FocusNearCommand { get; private set; }
        /// <summary>
        /// 按FocusFar
        /// </summary>
        public RelayCommand FocusFarCommand { get; private set; }
        /// <summary>
        /// 按StopFocus
        /// </summary>
        public RelayCommand StopFocusCommand { get; private set; }
        /// <summary>
        /// 按IrisLarge
        /// </summary>
        public RelayCommand IrisLargeCommand { get; private set; }
        /// <summary>
        /// 按IrisSmall
        /// </summary>
        public RelayCommand IrisSmallCommand { get; private set; }
        /// <summary>
        /// 按StopIris
        /// </summary>
        public RelayCommand StopIrisCommand { get; private set; }
        /// <summary>
        /// 按Recall
        /// </summary>
        public RelayCommand RecallCommand { get; private set; }
        /// <summary>
        /// 按Save
        /// </summary>
        public RelayCommand SavePresetCommand { get; private set; }
        /// <summary>
        /// 按ClearPreset
        /// </summary>
        public RelayCommand ClearPresetCommand { get; private set; }
        #endregion

        public string SerialTypeName
        {
            get { return "485RS"; }
        }

        public string[] SerialType { get; private set; }
        public int[] CameraAddr { get; private set; }
        public string[] ProtocolType { get; private set; }
        /// <summary>
        /// Both speed lists hold values equal to their positions (0–63 and 0–20), so a SpeedIndex
        /// is also the speed value stored and sent.
        /// </summary>
        public byte[] PD_Speed { get; private set; }
        public byte[] VISCA_Speed { get; private set; }
        /// <summary>
        /// 可設定的速度範圍
        /// </summary>
        public byte[] MySpeed
        {
            get { return _MySpeed; }
            set
            {
                _MySpeed = value;
                OnPropertyChanged(() => MySpeed);
            }
        }

        /// <summary>
        /// Reads and writes CameraSetting[0] directly, and raises no change notification.
        /// </summary>
        public byte SerialTypeIndex
        {
            get { return CameraSetting[0]; }
            set { CameraSetting[0] = value; }
        }
        public byte CameraAddrIndex
        {
            get { return _CameraAddrIndex; }
            set
            {
                _CameraAddrIndex = value;
                OnPropertyChanged(() => CameraAddrIndex);
                // Stores the 1-based address for the packets, e.g. picker index 0 becomes address
                // 1 and index 3 becomes address 4.
                CameraSetting[1] = (byte)(value + 1);
            }
        }

        /// <summary>
        /// 選擇協定
        /// </summary>
        public byte ProtocolTypeIndex
        {
            // Any stored code other than 1 reads back as 1, so the getter returns only 0 or 1.
            get { return (byte)(CameraSetting[2] == 1 ? 0 : 1); }
            set
            {
                // Maps 0 to code 1 and any other value to code 3.
                CameraSetting[2] = (byte)(value == 0 ? 1 : 3);
                _CanNotSend = true;
                // The speed list is swapped before the index is restored, so the restored index
                // refers to the new list; on a fresh instance, choosing VISCA shows 0–20 and
                // selects 10.
                MySpeed = (value == 0) ? PD_Speed : VISCA_Speed;
                // This runs after slot 2 has changed, so SpeedIndex's setter writes the restored
                // value back into the slot it came from, and each protocol's stored speed stays
                // intact.
                SpeedIndex = (value == 0) ? CameraSetting[3] : CameraSetting[4];
            }
        }
        /// <summary>
        /// 選擇速度
        /// </summary>
        public byte SpeedIndex
        {
            get { return _SpeedIndex; }
            set
            {
                _SpeedIndex = value;
                OnPropertyChanged(() => SpeedIndex);
                // The speed goes into the slot for the current protocol code, so each protocol
                // keeps its own speed; a code other than 1 or 3 stores nothing.
                if (CameraSetting[2] == 1)
                    CameraSetting[3] = value;
                else if (CameraSetting[2] == 3)
                    CameraSetting[4] = value;
            }
        }
        public ObservableCollection<string> Presets
        {
            get { return _Presets; }
            set
            {
                _Presets = value;
                OnPropertyChanged(() => Presets);
            }
        }
        public byte PresetIndex
        {
            get { return _PresetIndex; }
            set
            {
                _PresetIndex = value;
                OnPropertyChanged(() => PresetIndex);
                if (value >= 0)
                {
                    try
                    {
                        // Looks up the selected index as a key. An absent key throws, and the
                        // catch turns that into an empty label, so presets without an entry show
                        // nothing.
                        CameraIndex = Dictionary[_PresetIndex];
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.ToString());
                        CameraIndex = "";
                    }
                }
                else
                    CameraIndex = "";
            }
        }
        public string CameraIndex
        {
            get { return _CameraIndex; }
            set
            {
                _CameraIndex = value;
                OnPropertyChanged(() => CameraIndex);
            }
        }
        /// <summary>
        /// Maps a preset key to a camera label; only ReceiveCameraPreset fills it, and it empties
        /// the map first each time.
        /// </summary>
        private Dictionary<int, string> Dictionary { get; set; }

        public CameraManagement()
        {
            _IsFirstSetting = true;
            #region PTZbutton
            UpCommand = new RelayCommand(UpMove);
            LeftCommand = new RelayCommand(LeftMove);
            RightCommand = new RelayCommand(RightMove);
            DownCommand = new RelayCommand(DownMove);
            StopCommand = new RelayCommand(StopMove);
            SettingCommand = new RelayCommand(Setting);
            ZoomInCommand = new RelayCommand(ZoomIn);
            ZoomOutCommand = new RelayCommand(ZoomOut);
            StopZoomCommand = new RelayCommand(StopZoom);
            FocusFarCommand = new RelayCommand(FocusFar);
            FocusNearCommand = new RelayCommand(FocusNear);
            StopFocusCommand = new RelayCommand(StopFocus);
            IrisLargeCommand = new RelayCommand(IrisLarge);
            IrisSmallCommand = new RelayCommand(IrisSmall);
            StopIrisCommand = new RelayCommand(StopIris);
            RecallCommand = new RelayCommand(Recall);
            SavePresetCommand = new RelayCommand(SavePreset);
            ClearPresetCommand = new RelayCommand(ClearPreset);
            #endregion
            SerialType = new string[] { "232RS", "485RS" };
            // Holds addresses 1 to 4, the same 1-based values that CameraAddrIndex writes into
            // CameraSetting[1].
            CameraAddr = new int[4] { 0, 0, 0, 0 };
            for (int i = 0; i < CameraAddr.Length; i++)
                CameraAddr[i] = i + 1;
            ProtocolType = new string[] { "PELCO_D", "VISCA" };
            PD_Speed = new byte[64];
            VISCA_Speed = new byte[21];
            for (int i = 0; i < 64; i++)
                PD_Speed[i] = (byte)(i);
            for (int i = 0; i < 21; i++)
                VISCA_Speed[i] = (byte)(i);
            // Runs before _ProtocolArray is filled, which works because the setter touches only
            // CameraSetting and the speed properties. It leaves code 1, the 0–63 speed list,
            // SpeedIndex 30 and _CanNotSend set.
            ProtocolTypeIndex = 0;
            _ProtocolArray[0] = new PELCO_D();
            _ProtocolArray[1] = new VISCA();
            _ProtocolArray[2] = new VISCA();
            Presets = new ObservableCollection<string>();
            for (int i = 0; i < 128; i++)
            {
                Presets.Add(string.Empty);
            }
            for (int i = 0; i < 128; i++)
            {
                // Entries come in pairs that share the number i / 2 + 1: even i is tagged A and
                // odd i is tagged B. For i = 0 the parts are "1(1A" and "1)", for i = 1 "2(1B" and
                // "1)", for i = 2 "3(1A" and "2)". The second part goes through RightJustified(3,
                // '0').
                if (i % 2 == 0)
                    Presets[i] = $"{(i + 1)}(1A" + $"{(i / 2 + 1)})".RightJustified(3, '0');
                else
                    Presets[i] = $"{(i + 1)}(1B" + $"{(i / 2 + 1)})".RightJustified(3, '0');
            }
            // Created before PresetIndex is set below and before a CameraPreset message can fill
            // it.
            Dictionary = new Dictionary<int, string>();
            // Each CameraPreset message rebuilds Dictionary through ReceiveCameraPreset.
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.CameraPreset, ReceiveCameraPreset);
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.ReceiveNewACK, ReceiveNewACKExecute);

            CameraAddrIndex = 0;
            // Dictionary is still empty at this point, so the lookup fails and CameraIndex starts
            // as an empty string.
            PresetIndex = 0;
        }
        /// <summary>
        /// Registered for ReceiveNewACK; it does nothing when the message arrives.
        /// </summary>
        void ReceiveNewACKExecute()
        {
        }
        void ReceiveCameraPreset()
        {
            SystemModel system = SystemModel.GetInstance();
            // The map is rebuilt from scratch, so keys dropped from the connection model disappear
            // as well.
            Dictionary.Clear();
            // Each label is the localized Camera word followed by the camera number 1 to 4.
            var Camera1 = new StringBuilder(LocalizationManager.GetString("Camera")).Append("1").ToString();
            var Camera2 = new StringBuilder(LocalizationManager.GetString("Camera")).Append("2").ToString();
            var Camera3 = new StringBuilder(LocalizationManager.GetString("Camera")).Append("3").ToString();
            var Camera4 = new StringBuilder(LocalizationManager.GetString("Camera")).Append("4").ToString();
            // Cameras are scanned in order 1 to 4, and the first to claim a key keeps it. A key
            // listed for both camera 1 and camera 3 maps to camera 1's label. CameraIndex is not
            // recalculated here and only changes on the next PresetIndex set.
            foreach (int key in system.ConnectionModel.Camera1Preset)
            {
                if (!Dictionary.ContainsKey(key))
                {
                    Dictionary.Add(key, Camera1);
                }
            }
            foreach (int key in system.ConnectionModel.Camera2Preset)
            {
                if (!Dictionary.ContainsKey(key))
                {
                    Dictionary.Add(key, Camera2);
                }
            }
            foreach (int key in system.ConnectionModel.Camera3Preset)
            {
                if (!Dictionary.ContainsKey(key))
                {
                    Dictionary.Add(key, Camera3);
                }
            }
            foreach (int key in system.ConnectionModel.Camera4Preset)
            {
                if (!Dictionary.ContainsKey(key))
                {
                    Dictionary.Add(key, Camera4);
                }
            }
        }
        void StopIris()
        {
            // Every motion packet has the same byte order: protocol code, the protocol's command
            // code, then the camera address. For PELCO_D on camera 2, StopIris sends {1, 13, 2}.
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].StopIris, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void IrisLarge()
        {
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].IrisLarge, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void IrisSmall()
        {
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].IrisSmall, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void ClearPreset()
        {
            // Preset packets put the selected PresetIndex before the action code. Clearing preset
            // 5 with VISCA on camera 1 sends {3, 5, 2, 1}.
            byte[] ptzData = { CameraSetting[2], PresetIndex, _ProtocolArray[ProtocolTypeIndex].Clear, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZEditPreset(ptzData);
            // The shown label is blanked at once, but Dictionary keeps its entry until the next
            // CameraPreset message rebuilds it.
            CameraIndex = "";
        }

        void SavePreset()
        {
            byte[] ptzData = { CameraSetting[2], PresetIndex, _ProtocolArray[ProtocolTypeIndex].Save, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZEditPreset(ptzData);
            var Camera = LocalizationManager.GetString("Camera");
            // Shows the localized Camera word followed by the current 1-based address, e.g.
            // address 3 appends 3. Dictionary is not updated.
            CameraIndex = $"{Camera}" + CameraSetting[1];
        }

        void Recall()
        {
            byte[] ptzData = { CameraSetting[2], PresetIndex, _ProtocolArray[ProtocolTypeIndex].Recall, CameraSetting[1] };
            // Recall sends only and leaves CameraIndex as it is.
            MainData.DCS100data.Sendcmd_PTZEditPreset(ptzData);
        }

        void StopFocus()
        {
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].StopFocus, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void FocusNear()
        {
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].FocusNear, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void StopZoom()
        {
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].StopZoom, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void FocusFar()
        {
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].FocusFar, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void ZoomOut()
        {
            Debug.WriteLine("ZoomOut");
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].ZoomOut, CameraSetting[1]};
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void ZoomIn()
        {
            Debug.WriteLine("ZoomIn");
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].ZoomIn, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void Setting()
        {
            Debug.WriteLine("Setting" + CameraSetting[0] + CameraSetting[1] + CameraSetting[2] + CameraSetting[3] + CameraSetting[4]);
            // While a protocol change is pending, the next call is consumed without sending and
            // clears the flag. The very first call always sends, whatever the flag, and a send
            // clears the flag too, since it carries the change.
            if (_CanNotSend && !_IsFirstSetting)
            {
                _CanNotSend = false;
                _IsFirstSetting = false;
                return;
            }
            // Hands over the whole five-byte CameraSetting; right after construction it holds {1,
            // 1, 1, 30, 10}.
            MainData.DCS100data.Sendcmd_CameraControl(CameraSetting);
            _IsFirstSetting = false;
            _CanNotSend = false;
        }

        void StopMove()
        {
            Debug.WriteLine("Stop");
            // StopMove is 13 under PELCO_D, the same code as its other stops, and 4 under VISCA.
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].StopMove, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void DownMove()
        {
            Debug.WriteLine("Down");
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].MoveDown, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void RightMove()
        {
            Debug.WriteLine("Right");
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].MoveRight, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void LeftMove()
        {
            Debug.WriteLine("Left");
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].MoveLeft, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }

        void UpMove()
        {
            Debug.WriteLine("Up");
            byte[] ptzData = { CameraSetting[2], _ProtocolArray[ProtocolTypeIndex].MoveUp, CameraSetting[1] };
            MainData.DCS100data.Sendcmd_PTZControl(ptzData);
        }
    }

    /// <summary>
    /// Codes are built as group * 4 + offset. Group 0 is movement (up 0, down 1, left 2, right 3),
    /// group 1 is zoom and focus (in 4, out 5, near 6, far 7) and group 2 is iris (small 8, large
    /// 9). Recall, save and clear take 10, 11 and 12.
    /// </summary>
    public class PELCO_D : IProtocolType
    {
        public byte Clear
        {
            get { return (byte)(0x00 + 12); }
        }

        public byte FocusFar
        {
            get { return (byte)(1 * 4 + 3); }
        }

        public byte FocusNear
        {
            get { return (byte)(1 * 4 + 2); }
        }

        public byte IrisLarge
        {
            get { return (byte)(2 * 4 + 1); }
        }

        public byte IrisSmall
        {
            get { return (byte)(2 * 4 + 0); }
        }

        public byte MoveDown
        {
            get { return (byte)(0 * 4 + 1); }
        }

        public byte MoveLeft
        {
            get { return (byte)(0 * 4 + 2); }
        }

        public byte MoveRight
        {
            get { return (byte)(0 * 4 + 3); }
        }

        public byte MoveUp
        {
            get { return (byte)(0 * 4 + 0); }
        }


        public byte Recall
        {
            get { return (byte)(0x00 + 10); }
        }

        public byte Save
        {
            get { return (byte)(0x00 + 11); }
        }

        /// <summary>
        /// All four stop properties return 3 * 4 + 1 = 13, so one code stops motion, zoom, focus
        /// and iris alike.
        /// </summary>
        public byte StopFocus
        {
            get { return (byte)(3 * 4 + 1); }
        }

        public byte StopIris
        {
            get { return (byte)(3 * 4 + 1); }
        }

        public byte StopMove
        {
            get { return (byte)(3 * 4 + 1); }
        }

        public byte StopZoom
        {
            get { return (byte)(3 * 4 + 1); }
        }

        public byte ZoomIn
        {
            get { return (byte)(1 * 4 + 0); }
        }

        public byte ZoomOut
        {
            get { return (byte)(1 * 4 + 1); }
        }
    }

    /// <summary>
    /// Returns the same code as PELCO_D for every member.
    /// </summary>
    public class PELCO_P : IProtocolType
    {
        public byte Clear
        {
            get { return (byte)(0x00 + 12); }
        }

        public byte FocusFar
        {
            get { return (byte)(1 * 4 + 3); }
        }

        public byte FocusNear
        {
            get { return (byte)(1 * 4 + 2); }
        }

        public byte IrisLarge
        {
            get { return (byte)(2 * 4 + 1); }
        }

        public byte IrisSmall
        {
            get { return (byte)(2 * 4 + 0); }
        }

        public byte MoveDown
        {
            get { return (byte)(0 * 4 + 1); }
        }

        public byte MoveLeft
        {
            get { return (byte)(0 * 4 + 2); }
        }

        public byte MoveRight
        {
            get { return (byte)(0 * 4 + 3); }
        }

        public byte MoveUp
        {
            get { return (byte)(0 * 4 + 0); }
        }

        public byte Recall
        {
            get { return (byte)(0x00 + 10); }
        }

        public byte Save
        {
            get { return (byte)(0x00 + 11); }
        }

        public byte StopFocus
        {
            get { return (byte)(3 * 4 + 1); }
        }

        public byte StopIris
        {
            get { return (byte)(3 * 4 + 1); }
        }

        public byte StopMove
        {
            get { return (byte)(3 * 4 + 1); }
        }

        public byte StopZoom
        {
            get { return (byte)(3 * 4 + 1); }
        }

        public byte ZoomIn
        {
            get { return (byte)(1 * 4 + 0); }
        }

        public byte ZoomOut
        {
            get { return (byte)(1 * 4 + 1); }
        }
    }

    /// <summary>
    /// Movement codes 0–3 and StopMove 4 match PELCO_D's movement offsets. Zoom, focus and iris
    /// each have their own start and stop codes instead: 5–7, 8–0x0A and 0x0B–0x0D.
    /// </summary>
    public class VISCA : IProtocolType
    {
        public byte Clear
        {
            get { return 0x02; }
        }

        public byte FocusFar
        {
            get { return 0x09; }
        }

        public byte FocusNear
        {
            get { return 0x08; }
        }

        public byte MoveDown
        {
            get { return 0x01; }
        }

        public byte MoveLeft
        {
            get { return 0x02; }
        }

        public byte MoveRight
        {
            get { return 0x03; }
        }

        public byte MoveUp
        {
            get { return 0x00; }
        }

        /// <summary>
        /// Recall, Save and Clear are 0, 1 and 2, the same numbers as MoveUp, MoveDown and
        /// MoveLeft. They are only sent in the four-byte packets given to Sendcmd_PTZEditPreset,
        /// never in the three-byte motion packets.
        /// </summary>
        public byte Recall
        {
            get { return 0x00; }
        }

        public byte Save
        {
            get { return 0x01; }
        }

        public byte StopFocus
        {
            get { return 0x0A; }
        }

        public byte StopMove
        {
            get { return 0x04; }
        }

        public byte StopZoom
        {
            get { return 0x07; }
        }

        public byte ZoomIn
        {
            get { return 0x05; }
        }

        public byte ZoomOut
        {
            get { return 0x06; }
        }

        public byte IrisSmall
        {
            get { return 0x0B; }
        }

        public byte IrisLarge
        {
            get { return 0x0C; }
        }

        public byte StopIris
        {
            // The iris stop has its own code here, where PELCO_D shares 13 across all stops.
            get { return 0x0D; }
        }
    }
}
