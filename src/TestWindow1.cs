using DCS_100.MyDatas;
using DCS_100.MyUserControl;
using Lib.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DCS_100
{
  /// <summary>
  /// Interaction logic for TestWindow1.xaml
  /// </summary>
  public partial class TestWindow1 : Window
  {
    public TestWindow1()
    {
      this.InitializeComponent();
      focusBox.Focus();
    }

    /// <summary>
    /// Expects sender to be a MyComperssorEdit; its five limit fields are copied into a new
    /// LimitEdit before being pushed to the other controls.
    /// </summary>
    private void OnNoiseControlChanged(object sender)
    {
      var myControl = sender as MyComperssorEdit;
      LimitEdit lim = new LimitEdit();
      lim.limit_attack = myControl.glimtData.limit_attack;
      lim.limit_gain = myControl.glimtData.limit_gain;
      lim.limit_ratio = myControl.glimtData.limit_ratio;
      lim.limit_release = myControl.glimtData.limit_release;
      lim.limit_threshold = myControl.glimtData.limit_threshold;
      SetLimitData(lim);
      this.limitSlider.RatioIndex = lim.limit_ratio;
      // The slider shows the threshold offset by 64 from the stored value, e.g. a stored 70
      // displays as 6.
      this.limitSlider.Threshold = lim.limit_threshold-64;

    }

    private void SetLimitData(LimitEdit glimtData)
    {
      // Invoke runs synchronously on the UI thread, so these controls can be updated from any
      // calling thread.
      this.Dispatcher.Invoke(new Action(() =>
      {
        this.rightNoiseControl.glimtData.copyLimitData(glimtData);
        this.rightExpGateControl.setLimitData_fresh(glimtData);
        this.rightNoiseControl.RefreshControl();
      }));

    }
  }
}
