/*
 * Edits four parametric EQ bands, indexed 0 to 3, that live in
 * MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit. Spinners, bypass checkboxes, filter-type
 * combo boxes and mouse drags on the curve all write into that shared model and then raise
 * OnEQControlChangedEvent with the band index. ChangedEQ sends the band to the device when it is
 * connected, and otherwise redraws the band on screen. UpdatePEQ reads the model back into every
 * control and the curve, and it also runs when the messenger reports new PEQ values. SetEQFlat
 * must run before any refresh, because it fills the frequency tables that the refresh and drag
 * code index into.
 */
using DCS_100.Model;
using DCS_100.MyCustomControl;
using DCS_100.MyDatas;
using FFT;
using Lib.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace DCS_100.MyUserControl
{
    public partial class AccessoryEQManager : UserControl, IComponentConnector
    {
        /// <summary>
        /// Draws the response into userFFT: DrawEQ redraws the whole curve and DrawOneEQ redraws a
        /// single band.
        /// </summary>
        private DrawerFFT2 myfft;
        /// <summary>
        /// True when the model's eqAll_bypas is 0, so 0 in the model means the bypass is on.
        /// </summary>
        private bool mEntireByPass;
        /// <summary>
        /// Changed only by BypasAllBtn_Click and never read back from the model, so it starts false
        /// on every new control.
        /// </summary>
        private bool mAllEntireBypass;
        private byte _MachineType;
        /// <summary>
        /// One frequency table per band, in band order, filled by SetEQFlat; a band's eq_freqindex
        /// must stay below the length of its table.
        /// </summary>
        private Double[][] _FreqTables;
        public delegate void eqControlChanged(object sender, int eqindex);
        /// <summary>
        /// The int argument is the band index 0 to 3; the constructor subscribes ChangedEQ, so
        /// every control edit goes through it.
        /// </summary>
        public event eqControlChanged OnEQControlChangedEvent;

        
        public AccessoryEQManager()
        {
            InitializeComponent();
            // This must come before UpdatePEQ, because UpdateGUI_withEqindex reads _FreqTables to
            // build the frequency label.
            SetEQFlat();

            myfft = new DrawerFFT2(4, userFFT);

            this.userFFT.onFFTMouseMoveEvent += new FFT.FFTDrawer.fftDrawMouseMove(this.OnfftDrawMouseMove);

            this.OnEQControlChangedEvent += new eqControlChanged(this.ChangedEQ);

            // Draws the flat curve once; UpdatePEQ below draws it again after applying the global
            // bypass state.
            myfft.DrawEQ();

            InitializeParameter();

            UpdatePEQ();

            // A new-PEQ message reloads every control from the model through UpdatePEQFromData.
            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.ReceiveNewPEQValue, UpdatePEQFromData);
        }

        private void UpdatePEQFromData()
        {
            // Invoke blocks the calling thread until the UI thread has finished UpdatePEQ, so the
            // messenger can call this from any thread.
            Application.Current.Dispatcher.Invoke(()=> { UpdatePEQ(); });           
        }

        private void AccessoryEQManager_UpdatePEQControlSingleEvent(int index)
        {
            // BeginInvoke queues the refresh at Normal priority and returns at once, so the caller
            // does not wait for the redraw.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                           new System.Threading.ThreadStart(() =>
                           {
                               this.UpdateEQ_fromData(index);
                           }
            ));
        }


        private void AccessoryEQManager_UpdatePEQControlAllEvent()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                           new System.Threading.ThreadStart(() =>
                           {
                               this.UpdatePEQ();
                           }
            ));
        }


        public void InitializeParameter()
        {
            // The handlers are matched by exact runtime type, so a subclass of SpinnerControl,
            // CheckBox or TComboBox gets no handler.
            foreach (object item in new TraverseChildrenControls().GetChildren(this.eqGrid, 1))
            {
                if (item.GetType() == typeof(SpinnerControl))
                    ((SpinnerControl)item).onSpinValueClickChangeEvent += new SpinnerControl.spinValueClickChange(this.OnSpinChangeHandle);
                // The Click event is reached through ButtonBase, which CheckBox derives from.
                if (item.GetType() == typeof(CheckBox))
                    ((System.Windows.Controls.Primitives.ButtonBase)item).Click += new RoutedEventHandler(this.CheckBypas_Click);
                if (item.GetType() == typeof(Lib.Controls.TComboBox))
                    ((TComboBox)item).SelectionChanging += new SelectionChangingEventHandler(this.Eqcombox_SelectionChanging);
            }
        }

        /// <summary>
        /// Writes one spinner value into the band given by itg; etpe selects the field, and for
        /// OtherType the spinner's string Tag does: "0" is frequency, "1" is gain, anything else is
        /// Q.
        /// </summary>
        private void OnSpinChangeHandle(object sender, int fvalue, EQFragType etpe, int itg, EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("current fvalue is :  {0}\t eqfratype :{1}\t iTag is {2}\t", fvalue, etpe, itg);

            SpinnerControl spinner = sender as SpinnerControl;

            int tmpItag = itg;

            switch (etpe)
            {
                default:
                    break;

                case EQFragType.EQ_QV:

                    // This is stored without clamping, unlike the OtherType path below.
                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[tmpItag].eq_qfactorindex = (byte)fvalue;

                    break;

                case EQFragType.OtherType:



                    if ((string)spinner.Tag == "0")
                    {
                        // Clamps to the band's own table and writes the clamped value back into
                        // the spinner, so the display cannot run past the table.
                        if (fvalue >= _FreqTables[tmpItag].Length)
                        {
                            fvalue = _FreqTables[tmpItag].Length - 1;
                            spinner.Value = fvalue;
                        }
                        if (fvalue < 0)
                        {
                            fvalue = 0;
                            spinner.Value = fvalue;
                        }

                        MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[tmpItag].eq_freqindex = fvalue;
                    }
                    else if ((string)spinner.Tag == "1")
                    {
                        // Gain indexes run from 0 to 24; for example 30 becomes 24 and the spinner
                        // is reset to 24.
                        if (fvalue >= 24)
                        {
                            fvalue = 24;
                            spinner.Value = fvalue;
                        }
                        if (fvalue < 0)
                        {
                            fvalue = 0;
                            spinner.Value = fvalue;
                        }
                        MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[tmpItag].eq_gainindex = (byte)fvalue;
                    }
                    else
                    {
                        // Q is clamped to the Q table the same way.
                        if (fvalue >= Final.PEQ_Q.Length)
                        {
                            fvalue = Final.PEQ_Q.Length - 1;
                            spinner.Value = fvalue;
                        }
                        if (fvalue < 0)
                        {
                            fvalue = 0;
                            spinner.Value = fvalue;
                        }
                        MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[tmpItag].eq_qfactorindex = (byte)fvalue;
                    }                    

                    break;

                case EQFragType.EQ_Gain:


                    // This is stored without clamping.
                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[tmpItag].eq_gainindex = (byte)fvalue;

                    break;
            }

            // The event is raised only after the model has been written, so ChangedEQ sends or
            // draws the new value.
            if (this.OnEQControlChangedEvent == null)
                return;
            this.OnEQControlChangedEvent(this, itg);
        }

        private void CheckBypas_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox checkBox = sender as System.Windows.Controls.CheckBox;
            // The band index is the last character of the checkbox name, so "ckbypas2" gives band
            // 2; names must end in one digit from 0 to 3.
            int itag = int.Parse(checkBox.Name.Substring(checkBox.Name.Length - 1, 1));

            // An indeterminate three-state check leaves the model untouched and raises no event.
            if (!checkBox.IsChecked.HasValue)
            {
                return;
            }
            byte bypass = (byte)(checkBox.IsChecked.Value ? 1 : 0);

            MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[itag].eq_byPass = bypass;

            if (this.OnEQControlChangedEvent == null)
                return;
            this.OnEQControlChangedEvent(this, itag);
        }

        private void Eqcombox_SelectionChanging(object sender, SelectionChangingEventArgs e)
        {
            TComboBox eqcombox = sender as TComboBox;
            // iTg on the combo box carries the band index, and the selected index is stored as the
            // band's filter type.
            int iTag = eqcombox.iTg;
            int selindex = eqcombox.SelectedIndex;

            MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[iTag].eq_Filterindex = (byte)selindex;

            if (this.OnEQControlChangedEvent == null)
                return;
            this.OnEQControlChangedEvent(this, iTag);
        }

        /// <summary>
        /// Writes the defaults into the model only, sending nothing and refreshing no control:
        /// bypass off, filter 1 on band 0, 2 on band 3, 0 on bands 1 and 2, frequency index 0, gain
        /// index 12, Q index 0.
        /// </summary>
        public void SetEQFlat()
        {


            int count = 4;
            List<Double[]> temlist = new List<Double[]> 
            { Final.PEQFreq_0, Final.PEQFreq_1, Final.PEQFreq_2, Final.PEQFreq_3 };

            _FreqTables = temlist.ToArray();
            
            for (byte i = 0; i < count; i++)
            {
                MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_byPass = 0;

                if (i == 0)            //--- high pass
                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_Filterindex = 1;

                else if (i == 3)        //---- low pass
                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_Filterindex = 2;

                else
                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_Filterindex = 0;

                MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_freqindex = 0;
                MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_gainindex = 12;
                MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_qfactorindex = 0;
            }

        }

        /// <summary>
        /// Applies a drag on band pkindex; a negative pkindex means no band was hit. -101 in
        /// freqindex means "frequency not changed" and -100 in qindex means "Q not changed".
        /// </summary>
        public void OnfftDrawMouseMove(int freqindex, int gaindex, int qindex, int pkindex, MouseEventArgs e)
        {
            if (pkindex >= 0 && MinorData.SecondaryDeviceData != null)
            {
                // Bands 0 and 3 take no Q drag: forcing -100 sends them down the frequency and
                // gain path whenever freqindex is set.
                if (pkindex == 0 || pkindex == 3)
                { qindex = -100; }
                if ((freqindex != -101) && (qindex == -100))      //------ freq and gai  : value changed
                {
                    // Only the upper end is clamped here, to the last entry of that band's table.
                    if (freqindex >= _FreqTables[pkindex].Length)
                    {
                        freqindex = _FreqTables[pkindex].Length - 1;
                    }

                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[pkindex].eq_freqindex = freqindex;

                    if (gaindex >= 24)
                    {
                        gaindex = 24;
                    }
                    // Gain is clamped to 0 to 24, the same range the gain spinner allows.
                    if (gaindex <= 0)
                    {
                        gaindex = 0;
                    }
                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[pkindex].eq_gainindex = (byte)gaindex;                    
                }
                else if ((freqindex == -101) && (qindex != -100))//-------- Q  : value changed
                {
                    // The Q index from the drawer is stored without clamping.
                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[pkindex].eq_qfactorindex = (byte)qindex;
                }

                // This runs even when neither branch above matched; for example band 3 with
                // freqindex -101 forces qindex to -100, leaves the model unchanged and still sends
                // or redraws.
                if (SystemModel.GetInstance().OnConnected)
                {
                    MinorData.SecondaryDeviceData.SendCMD_PEQSetting(pkindex);
                }
                else
                {
                    myfft.DrawEQ();
                    UpdateEQ_fromData(pkindex);
                }
            }
        }

        public void UpdateEQ_fromData(int eqindex)
        {
            // Indexes outside 0 to 3 are ignored, matching the four-band model.
            if (eqindex >= 0 && eqindex < 4)
            {
                UpdateGUI_withEqindex(eqindex);
                myfft.DrawOneEQ(eqindex);
            }
        }

        /// <summary>
        /// Finds each control by the naming pattern "ckbypas{n}", "cbxeqType{n}", "spinQ_{n}",
        /// "spinGain_{n}" and "spinFreq_{n}", and skips any name that does not resolve.
        /// </summary>
        public void UpdateGUI_withEqindex(int eindex)
        {
            //---- bypas
            System.Windows.Controls.CheckBox eqbyp = (CheckBox)this.FindName(string.Format("ckbypas{0}", eindex));
            if (eqbyp != null)
            {
                eqbyp.IsChecked = MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[eindex].eq_byPass > 0;
            }

            //---- type
            TComboBox eqTyper = (TComboBox)this.FindName(string.Format("cbxeqType{0}", eindex));
            if (eqTyper != null)
            {
                int selectedType = MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[eindex].eq_Filterindex;
                eqTyper.setSelectindex(selectedType);
            }
                
            //----  Q
            SpinnerControl sp_Q = (SpinnerControl)this.FindName(string.Format("spinQ_{0}", eindex));
            // Q is shown only for bands 1 and 2, and only when their filter index is neither 1 nor
            // 2; otherwise the Q spinner keeps its old value.
            if (sp_Q != null && (eindex > 0 && eindex < 3))
            {
                byte tmpQindex = MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[eindex].eq_qfactorindex;
                byte tmpeqtype = MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[eindex].eq_Filterindex;
                if (tmpeqtype != 1 && tmpeqtype != 2)
                {
                    // Caps the index at 28 before indexing Final.PEQ_Q, so that table needs at
                    // least 29 entries.
                    if (tmpQindex > 28)
                    {
                        tmpQindex = 28;
                    }
                    if (tmpQindex < 0)
                    {
                        tmpQindex = 0;
                    }
                    sp_Q.Value = tmpQindex;
                    sp_Q.valueTxt = Final.PEQ_Q[tmpQindex].ToString("F1");
                    // RefreshControl then calls SetEntireEnabledStatus, which sets IsEnabled on
                    // every spinner again and overrides this line.
                    sp_Q.IsEnabled = true;
                }
                
            }

            //----  Gain
            SpinnerControl sp_Gain = (SpinnerControl)this.FindName(string.Format("spinGain_{0}", eindex));
            if (sp_Gain != null)
            {
                sp_Gain.Value = MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[eindex].eq_gainindex;
                sp_Gain.valueTxt = Final.EqGain[MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[eindex].eq_gainindex].ToString() + "dB";
            }

            //----Freq
            SpinnerControl sp_Freq = (SpinnerControl)this.FindName(string.Format("spinFreq_{0}", eindex));
            if (sp_Freq != null)
            {
                sp_Freq.Value = MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[eindex].eq_freqindex;
                // The saved frequency index picks the label from the band's own table, so an index
                // past that table's end throws here.
                sp_Freq.valueTxt = _FreqTables[eindex][MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[eindex].eq_freqindex].ToString() + "Hz";
            }

        }

        private void ChangedEQ(object sender, int eqindex)
        {
            // When connected, only the command is sent and the controls are not updated here; when
            // offline, the model edit is drawn at once.
            if (SystemModel.GetInstance().OnConnected)
            {
                MinorData.SecondaryDeviceData.SendCMD_PEQSetting(eqindex);
            }
            else
            {
                UpdateEQ_fromData(eqindex);
            }
        }

        public void UpdatePEQ()
        {
            // The global flag overwrites every band's own bypass, so after each UpdatePEQ all four
            // checkboxes show the global state.
            this.mEntireByPass = MinorData.SecondaryDeviceData.M_ChanelEdit.eqAll_bypas == 0;
            if (this.mEntireByPass)
            {
                for (int i = 0; i < 4; i++)
                {
                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_byPass = 1;
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    MinorData.SecondaryDeviceData.M_ChanelEdit.m_eqEdit[i].eq_byPass = 0;
                }
            }
            RefreshControl();
            myfft.DrawEQ();
            if (MinorData.SecondaryDeviceData.M_ChanelEdit.eqAll_bypas == 0)
            {
                // The curve takes no drags while the global bypass is on.
                userFFT.IsEnabled = false;
            }
            else
            {
                userFFT.IsEnabled = true;
            }         

        }

        public void RefreshControl()
        {

            for (int i = 0; i <4; i++ )
            {
                UpdateGUI_withEqindex(i);
            }

            // Runs after the per-band refresh, so the enabled states it sets win over those set
            // inside UpdateGUI_withEqindex.
            this.SetEntireEnabledStatus(this.mEntireByPass, this.mAllEntireBypass);
        }

        /// <summary>
        /// Spinners with Uid "101" or "102" stay disabled whatever the bypass state; every other
        /// band control and the Flat, Save and Load buttons are disabled by either bypass.
        /// </summary>
        private void SetEntireEnabledStatus(bool singleState, bool allState)
        {
            // Either flag disables the band controls; for example single bypass off with
            // all-bypass on still disables them.
            bool controlDisabled = singleState || allState;
            foreach (object item in new TraverseChildrenControls().GetChildren(this.eqGrid, 1))
            {
                if (item.GetType() == typeof(SpinnerControl))
                {
                    if (((UIElement)item).Uid == "101" || ((UIElement)item).Uid == "102")
                        ((UIElement)item).IsEnabled = false;
                    else
                        ((UIElement)item).IsEnabled = !controlDisabled;
                }
                if (item.GetType() == typeof(CheckBox))
                {
                    ((UIElement)item).IsEnabled = !controlDisabled;
                }
                if (item.GetType() == typeof(TComboBox))
                {
                    ((UIElement)item).IsEnabled = !controlDisabled;
                }

            }
            this.FlatBtn.IsEnabled = !controlDisabled;
            this.SaveBtn.IsEnabled = !controlDisabled;
            this.LoadBtn.IsEnabled = !controlDisabled;                
            // The two buttons show the flags as they are, not the combined disabled state.
            this.bypassBtn.IsSelected = singleState;
            this.BypasAllBtn.IsSelected = allState;
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            MinorData.SecondaryDeviceData.SavePEQ();
        }

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            MinorData.SecondaryDeviceData.LoadPEQ();
            // Reloads the controls right after loading, on the UI thread through Invoke.
            this.UpdatePEQFromData();
        }

        private void FlatBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the flat command is sent; the local model and controls are not reset here.
            MinorData.SecondaryDeviceData.SendCMD_PEQFlat();
        }

        private void BypassBtn_Click(object sender, RoutedEventArgs e)
        {
            this.mEntireByPass = !this.mEntireByPass;
            byte[] data = new byte[2];
            // Byte 0 is 0 for bypass on and 1 for off, the same encoding as eqAll_bypas; byte 1
            // stays 0.
            data[0] = (byte)(this.mEntireByPass ? 0 : 1);

            if (SystemModel.GetInstance().OnConnected)
            {
                MinorData.SecondaryDeviceData.SendCMD_PEQBypass(data);
            }

            // The model is updated even when offline, so UpdatePEQ redraws with the new bypass
            // state in either case.
            MinorData.SecondaryDeviceData.M_ChanelEdit.eqAll_bypas = data[0];
            this.UpdatePEQ();

        }

        private void BypasAllBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the local flag changes here; the model, the band bypass flags and the curve are
            // left as they are.
            this.mAllEntireBypass = !this.mAllEntireBypass;

            byte[] data = new byte[2];
            data[0] = (byte)(this.mAllEntireBypass ? 0 : 1);

            this.SetEntireEnabledStatus(this.mEntireByPass, this.mAllEntireBypass);
            if (SystemModel.GetInstance().OnConnected)
            {
                MinorData.SecondaryDeviceData.SendCMD_PEQAllBypass(data);
            }
        }

    }
}
