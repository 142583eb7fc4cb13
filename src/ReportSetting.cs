/*
 * Code-behind for the report settings window; its constructor only builds the content declared in
 * XAML, and no other behavior is defined here.
 */
using DCS_100.BasicClass;
using DCS_100.BasicFunction;
using DCS_100.Dialog;
using DCS_100.Language;
using DCS_100.Model;
using DCS_100.MyGlobal;
using DCS_100.MyUserControl;
using FastReport;
using LiveCharts.Charts;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace DCS_100
{
  /// <summary>
  /// ReportSetting.xaml 的交互逻辑
  /// </summary>
  public partial class ReportSetting : Window
  {
    public ReportSetting()
    {
      InitializeComponent();
    }

    
  }
}
