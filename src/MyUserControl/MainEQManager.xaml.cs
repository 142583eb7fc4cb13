/*
 * Edits a ten-band equaliser in a WPF panel and keeps a local copy of the band settings in step
 * with the shared channel data in MainData.DCS100data. Control edits write into the local m_eqEdit
 * array and raise OnEQControlChangedEvent. ChangedEQ then copies the band into MainData, sends it
 * to the device when connected, and reads it back to refresh the controls and the curve. Drags on
 * the curve go the other way: they write MainData first and then pull the values into the local
 * copy. Connection-model events refresh the panel from MainData through the dispatcher, and
 * MainData.DCS100data must be set before construction because the constructor reads it.
 */
using DCS_100.Model;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DCS_100.MyDatas;
using Lib.Controls;

namespace DCS_100.MyUserControl
{
    /// <summary>
    /// MainEQManager.xaml 的交互逻辑
    /// </summary>
    public partial class MainEQManager : UserControl
    {
        /// <summary>
        /// Local working copy of the ten bands. It is static, so every instance shares it, and
        /// InitializeParameter replaces the array. Indexes 0-9 match the numeric suffix in each
        /// band's control names.
        /// </summary>
        static public EQEdit[] m_eqEdit = new EQEdit[10];
        /// <summary>
        /// All-bands bypass flag, 1 when bypassed and 0 otherwise. BypasAllBtn_Click sets it before
        /// raising index 11, and UpdateEQ_byIndex reloads it from eqAll_bypas.
        /// </summary>
        private byte mEntireByPass;
        private DrawerFFT myfft;
        private SystemModel systemModel;

        /// <summary>
        /// An eqindex of 0-9 names one band; ChangedEQ treats 10 as reset-all-to-flat and 11 as
        /// apply-the-all-bands-bypass-flag.
        /// </summary>
        public delegate void eqControlChanged(object sender, int eqindex);
        public event eqControlChanged OnEQControlChangedEvent;

        public MainEQManager()
        {
            InitializeComponent();

            // Uses the named controls created by InitializeComponent, so it must follow it.
            InitializeParameter();

            userFFT.onFFTMouseMoveEvent += OnfftDrawMouseMove;
            userFFT.MouseMove += new MouseEventHandler(_UserFFT_MouseMove);
            // Once subscribed, the handler list is never empty after construction, so every raise
            // in this class reaches ChangedEQ.
            OnEQControlChangedEvent += ChangedEQ;


            // The update methods all call myfft.drawEQ, so nothing that draws may run before this
            // line.
            myfft = new DrawerFFT(10, userFFT);

            userFFT.IsEnabled = true;

            myfft.drawEQ();
            SetEQFlat();

            // Requests the stored EQ from the device when connected, then fills the local copy and
            // every control from MainData, replacing the flat values set just above.
            UpdateCH_withChidex();

            // Connection-model handlers are attached last, after the controls and the drawer
            // exist.
            InitialUpdateEvent();

        }

        private void _UserFFT_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the band array, resets it to flat, and hooks every SpinnerControl, CheckBox and
        /// TComboBox returned from eqGrid to the three edit handlers. Types are compared exactly,
        /// so a subclass of these controls would not be hooked.
        /// </summary>
        public void InitializeParameter()
        {
            m_eqEdit = new EQEdit[10];
            for (int i = 0; i < 10; i++)
            {
                m_eqEdit[i] = new EQEdit();
            }
            SetEQFlat();

            // Only bands 8 and 9 get a filter-type list here, and each starts at entry 0.
            cbxeqType8.ItemsSource = CFinal.strHL_FILTER;
            cbxeqType8.setSelectindex(0);

            cbxeqType9.ItemsSource = CFinal.strHL_FILTER;
            cbxeqType9.setSelectindex(0);

            var gridchilds = new TraverseChildrenControls().GetChildren(this.eqGrid, 1);

            foreach (var itemc in gridchilds)
            {
                if (itemc.GetType() == typeof(SpinnerControl))
                {

                    ((SpinnerControl)itemc).onSpinValueClickChangeEvent += OnSpinChangeHandle;

                }
                if (itemc.GetType() == typeof(CheckBox))
                {
                    ((CheckBox)itemc).Click += CheckBypas_Click;
                }
                if (itemc.GetType() == typeof(TComboBox))
                {
                    ((TComboBox) itemc).SelectionChanging += Eqcombox_SelectionChanging;
                }
            }
            // The spinners and combo boxes of bands 8 and 9 are hooked by name, using the same
            // handlers as the grid controls.
            spinFreq_8.onSpinValueClickChangeEvent += OnSpinChangeHandle;
            spinFreq_9.onSpinValueClickChangeEvent += OnSpinChangeHandle;

            cbxeqType8.SelectionChanging += Eqcombox_SelectionChanging;
            cbxeqType9.SelectionChanging += Eqcombox_SelectionChanging;
        }

        /// <summary>
        /// iTg gives the band index and SelectedIndex becomes that band's filter type; the band is
        /// then pushed through ChangedEQ.
        /// </summary>
        private void Eqcombox_SelectionChanging(object sender, SelectionChangingEventArgs e)
        {
            var tComboBox = sender as TComboBox;
            var iTg = tComboBox.iTg;
            var selectedIndex = tComboBox.SelectedIndex;
            m_eqEdit[iTg].eq_Filterindex = (byte)selectedIndex;
            if (OnEQControlChangedEvent != null)
            {
                OnEQControlChangedEvent(this, iTg);
            }
        }

        private void CheckBypas_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            // The band index is the last character of the checkbox name, so "ckbypas7" gives 7.
            // Only bands 0-9 fit, and a name not ending in a digit makes int.Parse throw.
            var eqindex = int.Parse(checkBox.Name.Substring(checkBox.Name.Length - 1, 1));
            // An indeterminate (null) check state leaves the band unchanged and raises nothing.
            if (!checkBox.IsChecked.HasValue) return;
            var isCheck = checkBox.IsChecked.Value ? (byte)1 : (byte)0;
            m_eqEdit[eqindex].eq_byPass = isCheck;
            if (OnEQControlChangedEvent != null)
            {
                OnEQControlChangedEvent(this, eqindex);
            }

        }

        private void OnSpinChangeHandle(object sender, int fvalue, EQFragType etpe, int itg, EventArgs e)
        {
            Debug.WriteLine("current fvalue is :  {0}\t eqfratype :{1}\t iTag is {2}\t", fvalue, etpe, itg);

            int EQindex = itg;
            switch (etpe)
            {
                case EQFragType.EQ_QV:
                    m_eqEdit[EQindex].eq_qfactorindex = (byte)fvalue;
                    break;
                case EQFragType.EQ_Gain:
                    // Gains outside 12-60 are ignored; for example, 61 keeps the old gain. The
                    // event below is still raised, so the unchanged band is sent again.
                    if (fvalue <= 60 && fvalue >= 12)
                    {
                        m_eqEdit[EQindex].eq_gainindex = (byte)fvalue;
                    }
                    break;
                case EQFragType.EQ_Freq:
                    m_eqEdit[EQindex].eq_freqindex = fvalue;
                    break;
            }
            if (OnEQControlChangedEvent == null) return;
            OnEQControlChangedEvent(this, EQindex);
        }

        /// <summary>
        /// Resets only the local copy: bypass off, filter 0, gain 36 (the midpoint of the 12-60
        /// range), Q index 35, and each band's frequency from its slot in
        /// FinalConst.FrequencyArray. It also clears mEntireByPass and leaves MainData untouched.
        /// </summary>
        public void SetEQFlat()
        {
            int SIZE = 10;
            for (byte eqindex = 0; eqindex < SIZE; eqindex++)
            {
                m_eqEdit[eqindex].eq_byPass = 0;
                m_eqEdit[eqindex].eq_Filterindex = 0;
                m_eqEdit[eqindex].eq_freqindex = FinalConst.FrequencyArray[eqindex];
                m_eqEdit[eqindex].eq_gainindex = 36;
                m_eqEdit[eqindex].eq_qfactorindex = 35;
            }
            mEntireByPass = 0;
        }

        /// <summary>
        /// Handles a drag on the curve for band pkindex; a negative index does nothing. It edits
        /// MainData directly, sends the band when connected, redraws, and then copies MainData into
        /// the local copy and its controls. A band bypassed in MainData ignores the drag.
        /// </summary>
        public void OnfftDrawMouseMove(int freqindex, int gaindex, int qindex, int pkindex, MouseEventArgs e)
        {
            if (pkindex >= 0)
            {
                if (MainData.DCS100data != null)
                {
                    if (MainData.DCS100data.m_ChanelEdit.m_eqEdit[pkindex].eq_byPass == 1)
                    {
                        return;
                    }
                    // A freqindex of -101 with a real qindex marks a Q change, and a real
                    // freqindex with a qindex of -100 marks a frequency and gain change. Any other
                    // combination changes nothing but still sends and redraws.
                    if (freqindex == -101 && qindex != -100)
                    {
                        // Filter types 1 and 2 are shown as LSF and HSF without a Q, so their
                        // stored Q is kept.
                        if (MainData.DCS100data.m_ChanelEdit.m_eqEdit[pkindex].eq_Filterindex == 1 ||
                            MainData.DCS100data.m_ChanelEdit.m_eqEdit[pkindex].eq_Filterindex == 2)
                        {
                            qindex = MainData.DCS100data.m_ChanelEdit.m_eqEdit[pkindex].eq_qfactorindex;
                        }
                        else
                        {
                            MainData.DCS100data.m_ChanelEdit.m_eqEdit[pkindex].eq_qfactorindex = (byte)qindex;
                        }
                    }
                    else if (freqindex != -101 && qindex == -100)
                    {
                        MainData.DCS100data.m_ChanelEdit.m_eqEdit[pkindex].eq_freqindex = freqindex;
                        // Clamps gain to 12-60, so 75 becomes 60 and 5 becomes 12.
                        if (gaindex >= 60)
                        {
                            gaindex = 60;
                        }
                        if (gaindex <= 12)
                        {
                            gaindex = 12;
                        }
                        MainData.DCS100data.m_ChanelEdit.m_eqEdit[pkindex].eq_gainindex = (byte)gaindex;
                    }
                    if (SystemModel.GetInstance().OnConnected)
                    {
                        MainData.DCS100data.Sendcmd_EQAdjust(pkindex);
                    }
                    myfft.drawEQ();
                    UpdateEQ_fromData(pkindex);
                }
            }
        }

        /// <summary>
        /// Copies one band from MainData into the local copy, then refreshes its controls and the
        /// curve. Indexes outside 0-9 do nothing.
        /// </summary>
        public void UpdateEQ_fromData(int eqindex)
        {
            if (eqindex >= 0 && eqindex < 10)
            {
                m_eqEdit[eqindex].eq_byPass = MainData.DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_byPass;
                m_eqEdit[eqindex].eq_freqindex = MainData.DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_freqindex;
                m_eqEdit[eqindex].eq_qfactorindex = MainData.DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_qfactorindex;
                m_eqEdit[eqindex].eq_gainindex = MainData.DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_gainindex;
                m_eqEdit[eqindex].eq_Filterindex = MainData.DCS100data.m_ChanelEdit.m_eqEdit[eqindex].eq_Filterindex;
                UpdateGUI_withEqindex(eqindex);
                myfft.drawEQ();
            }
        }

        /// <summary>
        /// Controls are looked up by names built from the index; for example, band 3 uses ckbypas3,
        /// cbxeqType3, spinQ_3, spinGain_3 and spinFreq_3, and any name not found is skipped.
        /// Values come from the local copy, but enabled state comes from MainData: a control is
        /// enabled only when its band's bypass and eqAll_bypas are both 0.
        /// </summary>
        public void UpdateGUI_withEqindex(int eindex)
        {
            // get the checkbox control by index.
            CheckBox checkBox = (CheckBox)FindName("ckbypas" + eindex);
            if (checkBox != null)
            {
                checkBox.IsChecked = m_eqEdit[eindex].eq_byPass > 0;
            }
            //get the combox  control by index.
            var typeComboBox = (TComboBox)FindName("cbxeqType" + eindex);
            if (typeComboBox != null)
            {
                int filterindex = m_eqEdit[eindex].eq_Filterindex;
                typeComboBox.setSelectindex(filterindex);
                typeComboBox.IsEnabled = MainData.DCS100data.m_ChanelEdit.m_eqEdit[eindex].eq_byPass == 0;
                if (MainData.DCS100data.m_ChanelEdit.m_eqEdit[eindex].eq_byPass ==
                    0)
                {
                    typeComboBox.IsEnabled = MainData.DCS100data.m_ChanelEdit.eqAll_bypas == 0;
                }
            }

            //get the spinQ control by index.
            var spinQ = (SpinnerControl)FindName("spinQ_" + eindex);
            if (spinQ != null)
            {
                var qindex = m_eqEdit[eindex].eq_qfactorindex;

                switch (m_eqEdit[eindex].eq_Filterindex)
                {
                    case 1:
                        spinQ.valueTxt = "LSF";
                        spinQ.IsEnabled = false;
                        break;
                    case 2:
                        spinQ.valueTxt = "HSF";
                        spinQ.IsEnabled = false;
                        break;
                    default:
                        spinQ.Value = qindex;
                        // qindex must be a valid index into strQFactorTable.
                        spinQ.valueTxt = StrValueTables.strQFactorTable[qindex];
                        spinQ.IsEnabled = MainData.DCS100data.m_ChanelEdit.m_eqEdit[eindex].eq_byPass == 0;
                        if (MainData.DCS100data.m_ChanelEdit.m_eqEdit[eindex].eq_byPass == 0)
                        {
                            spinQ.IsEnabled = MainData.DCS100data.m_ChanelEdit.eqAll_bypas == 0;
                        }
                        break;
                }
            }

            //get the spin Gain control by index.
            var spinGain = (SpinnerControl)FindName("spinGain_" + eindex);
            if (spinGain != null)
            {
                spinGain.Value = m_eqEdit[eindex].eq_gainindex;
                spinGain.IsEnabled = MainData.DCS100data.m_ChanelEdit.m_eqEdit[eindex].eq_byPass == 0;
                if (MainData.DCS100data.m_ChanelEdit.m_eqEdit[eindex].eq_byPass == 0)
                {
                    spinGain.IsEnabled = MainData.DCS100data.m_ChanelEdit.eqAll_bypas == 0;
                }
            }

            //get the spinFre control with index.
            var spinFreq = (SpinnerControl)FindName("spinFreq_" + eindex);
            if (spinFreq != null)
            {
                spinFreq.Value = m_eqEdit[eindex].eq_freqindex;
                spinFreq.IsEnabled = MainData.DCS100data.m_ChanelEdit.m_eqEdit[eindex].eq_byPass == 0;
                if (MainData.DCS100data.m_ChanelEdit.m_eqEdit[eindex].eq_byPass == 0)
                {
                    spinFreq.IsEnabled = MainData.DCS100data.m_ChanelEdit.eqAll_bypas == 0;
                }
            }
        }

        /// <summary>
        /// Index 11 applies mEntireByPass to MainData, 10 resets MainData to flat and copies it
        /// into the local copy, and 0-9 push that band from the local copy into MainData. Each case
        /// sends its command only when connected and then refreshes from MainData.
        /// </summary>
        private void ChangedEQ(object sender, int eqindex)
        {
            if (eqindex == 11)
            {
                Debug.WriteLine("eqControl.mEntireByPass = " + mEntireByPass);
                MainData.DCS100data.m_ChanelEdit.eqAll_bypas = mEntireByPass;
                if (SystemModel.GetInstance().OnConnected)
                {
                    MainData.DCS100data.Sendcmd_EQAllBypass();
                }
                UpdateEQ_byIndex();
                return;
            }
            if (eqindex == 10)
            {
                MainData.DCS100data.SetUser_EQFlat();

                for (int i = 0; i < 10; i++)
                {
                    // The local flat values from SetEQFlat are replaced here by the ones MainData
                    // produces.
                    m_eqEdit[i].copyEQ(MainData.DCS100data.m_ChanelEdit.m_eqEdit[i]);
                }
                if (SystemModel.GetInstance().OnConnected)
                {
                    MainData.DCS100data.Sendcmd_EQflat(1);
                }
                UpdateEQ_byIndex();
                return;
            }
            // For a single band the local values win; UpdateEQ_fromData then reads them back, so
            // the controls show what MainData holds.
            MainData.DCS100data.m_ChanelEdit.m_eqEdit[eqindex].copyEQ(m_eqEdit[eqindex]);
            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_EQAdjust(eqindex);
            }
            UpdateEQ_fromData(eqindex);
        }

        private void UpdateCH_withChidex()
        {

            if (SystemModel.GetInstance().OnConnected)
            {
                MainData.DCS100data.Sendcmd_EQLoad();
            }
            UpdateGUI_withChindex();
        }

        public void UpdateGUI_withChindex()
        {
            UpdateEQ_byIndex();
        }

        /// <summary>
        /// Reloads all ten bands and the all-bands flag from MainData and refreshes every control.
        /// The curve stays editable only when eqAll_bypas is not 1.
        /// </summary>
        public void UpdateEQ_byIndex()
        {
            for (int i = 0; i < 10; i++)
            {
                m_eqEdit[i].copyEQ(MainData.DCS100data.m_ChanelEdit.m_eqEdit[i]);
            }
            mEntireByPass = MainData.DCS100data.m_ChanelEdit.eqAll_bypas;
            // RefreshControl writes eqAll_bypas back as 0 or 1, so a stored 2 becomes 1 and the
            // check below disables the curve.
            RefreshControl();
            myfft.drawEQ();
            if (MainData.DCS100data.m_ChanelEdit.eqAll_bypas == 1)
            {
                userFFT.IsEnabled = false;
                return;
            }
            userFFT.IsEnabled = true;
        }

        public void RefreshControl()
        {
            for (int i = 0; i < 10; i++)
            {
                UpdateGUI_withEqindex(i);
            }
            // This runs after the per-band updates, so its single enabled value replaces the
            // per-band enabled states of the grid controls it reaches.
            SetEntireEnabledStatus(mEntireByPass == 0);
        }

        /// <summary>
        /// A true sts means EQ is active. It writes the matching flag (0 or 1) into MainData and
        /// enables or disables the grid controls, the band 8/9 controls, the Save and Load buttons
        /// and the curve. The bypass switch shows as selected when sts is false, and mEntireByPass
        /// is left unchanged.
        /// </summary>
        private void SetEntireEnabledStatus(bool sts)
        {
            MainData.DCS100data.m_ChanelEdit.eqAll_bypas = (byte)(sts ? 0 : 1);
            var gridchilds = new TraverseChildrenControls().GetChildren(this.eqGrid, 1);

            foreach (var itemc in gridchilds)
            {
                if (itemc.GetType() == typeof(SpinnerControl))
                {
                    ((UIElement)itemc).IsEnabled = sts;
                }
                if (itemc.GetType() == typeof(CheckBox))
                {
                    ((UIElement)itemc).IsEnabled = sts;
                }
                if (itemc.GetType() == typeof(TComboBox))
                {
                    ((UIElement)itemc).IsEnabled = sts;
                }
            }
            spinFreq_8.IsEnabled = sts;
            spinFreq_9.IsEnabled = sts;
            cbxeqType8.IsEnabled = sts;
            cbxeqType9.IsEnabled = sts;
            SaveBtn.IsEnabled = sts;
            LoadBtn.IsEnabled = sts;


            userFFT.IsEnabled = sts;
            myfft.drawEQ();
            bypasAllBtn.IsSelected = !sts;
        }


        #region initilize update event
        public void InitialUpdateEvent()
        {
            systemModel = SystemModel.GetInstance();
            systemModel.ConnectionModel.UpdateEQControlBypassEvent += UpdateEQAllBypassFromData;
            systemModel.ConnectionModel.UpdateEQControlAllEvent += UpdateEQControlFromData;
            systemModel.ConnectionModel.UpdateEQControlSingleEvent += UpdateEQControlSingleFromData;
        }

        /// <summary>
        /// BeginInvoke queues the update, so the control changes run on the thread that owns this
        /// control, whichever thread raised the event.
        /// </summary>
        public void UpdateEQAllBypassFromData(bool sts)
        {

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() => {
                SetEntireEnabledStatus(sts);
                return;
            }));
        }

        public void UpdateEQControlFromData()
        {
            Debug.WriteLine("update eq control from MainData");

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,new System.Threading.ThreadStart(() =>
            {
                 for (int i = 0; i < 10; i++)
                 {
                     m_eqEdit[i].copyEQ(MainData.DCS100data.m_ChanelEdit.m_eqEdit[i]);
                     UpdateGUI_withEqindex(i);
                     // The curve is redrawn inside the loop, once per band.
                     myfft.drawEQ();
                 }
                 return;
             }));

        }

        /// <summary>
        /// eqindex must be 0-9. The lambda reads eqEdit when it runs rather than when it is queued,
        /// and it copies the band into the local copy first, then into MainData.
        /// </summary>
        public void UpdateEQControlSingleFromData(int eqindex, EQEdit[] eqEdit)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                m_eqEdit[eqindex].copyEQ(eqEdit[eqindex]);
                MainData.DCS100data.m_ChanelEdit.m_eqEdit[eqindex].copyEQ(m_eqEdit[eqindex]);
                UpdateGUI_withEqindex(eqindex);
                myfft.drawEQ();
                return;
            }));
        }

        private void BypasAllBtn_Click(object sender, RoutedEventArgs e)
        {
            var cSwitcher = sender as CSwitcher;
            // An unselected switch maps to bypass 1 and a selected one to 0; index 11 makes
            // ChangedEQ apply it.
            mEntireByPass = !cSwitcher.IsSelected ? (byte)1 : (byte)0;
            if (OnEQControlChangedEvent != null) OnEQControlChangedEvent(this, 11);
        }

        private void FlatBtn_Click(object sender, RoutedEventArgs e)
        {
            // The local reset happens first; index 10 then resets MainData and copies its values
            // back over it.
            SetEQFlat();
            if (OnEQControlChangedEvent != null) OnEQControlChangedEvent(this, 10);
        }

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            MainData.DCS100data.Load();
            // UpdateEQControlFromData uses BeginInvoke, so the refresh after loading is queued
            // rather than run at once.
            UpdateEQControlFromData();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            MainData.DCS100data.Save(true);
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            MainData.DCS100data.Sendcmd_Switch(3);
        }
        #endregion
    }
}
