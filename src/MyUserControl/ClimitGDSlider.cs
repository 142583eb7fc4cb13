/*
 * Edits a compressor or limiter through a threshold/ratio slider and a MyComperssorEdit panel,
 * which both read from MinorData.SecondaryDeviceData.LimitEdit. Panel edits are copied into that
 * model and then either sent to the device or, when offline, written back to the controls.
 * Compressor updates from the connection model refresh the bypass state and the controls. Two
 * bypass flags, single and all, together enable or disable the panel and the Flat, Save and Load
 * buttons.
 */
using DCS_100.Model;
using DCS_100.MyCustomControl;
using DCS_100.MyDatas;
using Lib.Controls;
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace DCS_100.MyUserControl
{
    public partial class ClimitGDSlider : UserControl, IComponentConnector
    {
        private bool _Bypass;

        /// <summary>
        /// Toggled only by BypasAllBtn_Click and never read from the model.
        /// </summary>
        private bool _AllBypass;

        /// <summary>
        /// Ratio labels in steps of 0.5 from 1:1 to 12:1, followed by "Limit" as the 24th entry,
        /// index 23; SetLimitData sets RatioIndex from limit_ratio.
        /// </summary>
        private ObservableCollection<string> ratios = new ObservableCollection<string>()
        {
        "1:1","1.5:1", "2.0:1", "2.5:1", "3.0:1", "3.5:1", "4.0:1", "4.5:1", "5.0:1", "5.5:1", "6.0:1", "6.5:1", "7.0:1",
        "7.5:1", "8.0:1", "8.5:1", "9.0:1", "9.5:1", "10:1","10.5:1", "11:1", "11.5:1", "12.0:1",
        "Limit"
        };

        public ClimitGDSlider()
        {
            this.InitializeComponent();

            // Eight threshold axis labels from -42 to 0 in steps of 6.
            ObservableCollection<string> thresholds = new ObservableCollection<string>()
        {
	"-42", "-36", "-30", "-24", "-18", "-12", "-6", "0"
        };
            NewLimitSlider.AxisTexts = thresholds;

            NewLimitSlider.RatioStrings = ratios;


            rightNoiseControl1.OnNoiseGateControlChangedEvent += new MyComperssorEdit.noiseGateControlChanged(OnNoiseControlChanged);

            // The handler goes through Dispatcher.Invoke inside RefreshControl and SetLimitData,
            // so it works when the event is raised off the UI thread.
            SystemModel.GetInstance().ConnectionModel.UpdateCompressorEvent += ClimitGDSlider_UpdateCompressorEvent;
        }

        private void ClimitGDSlider_UpdateCompressorEvent(LimitEdit limitEdit)
        {
            // limit_bypas of 0 means bypass on; the all-bypass flag is left as it is.
            this._Bypass = (MinorData.SecondaryDeviceData.LimitEdit.limit_bypas == 0);

            this.RefreshControl(this._Bypass, this._AllBypass);
            this.SetLimitData(limitEdit);
        }

        private void OnNoiseControlChanged(object sender)
        {
            MyComperssorEdit noiseGate = sender as MyComperssorEdit;
            // Copies five fields, not the bypass flag, from the panel into the shared model.
            MinorData.SecondaryDeviceData.LimitEdit.limit_attack = noiseGate.glimtData.limit_attack;
            MinorData.SecondaryDeviceData.LimitEdit.limit_gain = noiseGate.glimtData.limit_gain;
            MinorData.SecondaryDeviceData.LimitEdit.limit_ratio = noiseGate.glimtData.limit_ratio;
            MinorData.SecondaryDeviceData.LimitEdit.limit_release = noiseGate.glimtData.limit_release;
            MinorData.SecondaryDeviceData.LimitEdit.limit_threshold = noiseGate.glimtData.limit_threshold;

           
            if (SystemModel.GetInstance().OnConnected)
            {
                MinorData.SecondaryDeviceData.SendCMD_CompressorSetting(MinorData.SecondaryDeviceData.LimitEdit);
            }
            else
            {
                // When offline, the panel's data is written back to the model, the panel and the
                // slider so they stay in step.
                this.SetLimitData(noiseGate.glimtData);
            }          
        }

        public void SetLimitData(LimitEdit limitEdit)
        {
            // Invoke runs synchronously on this control's dispatcher, so callers on any thread see
            // the update finished when it returns.
            this.Dispatcher.Invoke(() => 
            {
                MinorData.SecondaryDeviceData.LimitEdit.copyLimitData(limitEdit);
                this.rightNoiseControl1.setLimitData_fresh(limitEdit);
                this.NewLimitSlider.RatioIndex = limitEdit.limit_ratio;
                this.NewLimitSlider.ThresholdIndex = limitEdit.limit_threshold;
            });
        }

        private void LoadBtn_Click(object sender, RoutedEventArgs e)
        {
            MinorData.SecondaryDeviceData.LoadCompressor();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            MinorData.SecondaryDeviceData.SaveCompressor();
        }

        private void BypasAllBtn_Click(object sender, RoutedEventArgs e)
        {
            this._AllBypass = !this._AllBypass;
            byte[] data = new byte[2];
            // Byte 0 is 0 for bypass on and 1 for off; the model is not updated, and the command
            // is sent only when connected.
            data[0] = (byte)(this._AllBypass ? 0 : 1);

            this.RefreshControl(this._Bypass, this._AllBypass);

            if (SystemModel.GetInstance().OnConnected)
            {
                MinorData.SecondaryDeviceData.SendCMD_COMPAllBypass(data);
            }           
        }

        private void BypassBtn_Click(object sender, RoutedEventArgs e)
        {
            this._Bypass = !this._Bypass;

            byte[] data = new byte[2];
            // The same value goes into both the model's limit_bypas and byte 0, using the
            // 0-means-bypass encoding.
            MinorData.SecondaryDeviceData.LimitEdit.limit_bypas = (data[0] = (byte)(this._Bypass ? 0 : 1));

            this.RefreshControl(this._Bypass, this._AllBypass);

            if (SystemModel.GetInstance().OnConnected)
            {
                MinorData.SecondaryDeviceData.SendCMD_CompressorSetting(MinorData.SecondaryDeviceData.LimitEdit);
            }
        }

        private void RefreshControl(bool bypass, bool allBypass)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Either flag disables the panel and the three buttons; the bypass buttons show
                // each flag on its own.
                bool controlDisabled = bypass || allBypass;
                this.rightNoiseControl1.IsEnabled = !controlDisabled;
                this.bypassBtn.IsSelected = bypass;
                this.BypasAllBtn.IsSelected = allBypass;
                this.FlatBtn.IsEnabled = !controlDisabled;
                this.SaveBtn.IsEnabled = !controlDisabled;
                this.LoadBtn.IsEnabled = !controlDisabled;
            });
        }

        private void FlatBtn_Click(object sender, RoutedEventArgs e)
        {
            MinorData.SecondaryDeviceData.SendCMD_COMPFlat();
        }



        private void VolControl_ValueChangedEvent(JSpinner spinner, int value)
        {
            // The value is cast to byte and sent whether or not the device is connected.
            MinorData.SecondaryDeviceData.SendCMD_MinorVolumn((byte)value);
        }
    }
}
