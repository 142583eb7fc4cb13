/*
 * Starts the application by registering the SQLite connection type with FastReport, reading a
 * serialized record from the base directory and passing its bytes to the Spire license provider,
 * then creating the control window and the display window and placing them on one or two screens.
 * Both windows are stored on the SystemModel singleton, with the display window also stored as
 * MyPlayWindow. The class also holds a handler that logs dispatcher exceptions and marks them
 * handled, and an assembly resolver that loads DLLs from embedded resources.
 */
using DCS_100.BasicClass;
using DCS_100.MyGlobal;
using DCS_100.MyUserControl;
using FastReport.Utils;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using DCS_100.Model;
using VersionLib;
using DCS_100.MyDatas;
using Spire.License;

namespace DCS_100
{
  /// <summary>
  /// App.xaml 的交互逻辑
  /// </summary>
  public partial class App : Application
  {

    /// <summary>
    /// 程序 启动 时，创造了 两个 Window，分别叫做
    /// MainWindow 和 MinorWindow;
    /// MainWindow 是 主控制 Window,
    /// MinorWindow 是 显示 Window.
    ///
    ///  当只有一个 显示器时， MainWindow 和 MinorWindow 都在 Screen0 上
    ///
    ///  当有两个显示器时，
    /// Screen0 显示MainWindow ,
    /// Screen1 显示 MinorWindow
    ///
    /// </summary>

    protected override void OnStartup(StartupEventArgs e)
    {
      Stream stream;

      FastReport.Utils.RegisteredObjects.AddConnection(typeof(FastReport.Data.SQLiteDataConnection));
      //读取 license
      VersionInformation vi = Serializer.ReadFromBinary("license", AppDomain.CurrentDomain.BaseDirectory);
      // If the record cannot be read, startup returns before base.OnStartup, so no window is
      // created.
      if (vi == null) return;   
      stream = new MemoryStream(vi.ByteArrayData);
      LicenseProvider.SetLicenseFileStream(stream);

      base.OnStartup(e);
      //检查新版本SCD600程序
      OfficeData.VersionFunction();
      SystemModel.GetInstance();

      System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
      MainWindow w1 = new MainWindow();
      MinorWindow wm = new MinorWindow();

      // With zero screens neither branch runs, so the windows are built but never shown.
      if (screens.Count() == 1)
      {
        System.Windows.Forms.Screen scr0 = System.Windows.Forms.Screen.AllScreens[0];
        System.Drawing.Rectangle rect0 = scr0.WorkingArea;
        w1.Top = rect0.Top;
        w1.Left = rect0.Left;

        wm.Top = rect0.Top;
        wm.Left = rect0.Left;

        w1.Show();
        // Setting Owner only after w1.Show matters, because WPF rejects an owner window that has
        // not been shown yet.
        wm.Owner = w1;

        SystemModel.GetInstance().MainWindow = w1;
        SystemModel.GetInstance().MinorWindow = wm;
        SystemModel.GetInstance().MyPlayWindow = wm;
      }
      else if (screens.Count() >= 2)
      {
        // Only the first two screens are used; any further screens are ignored.
        System.Windows.Forms.Screen scr0 = System.Windows.Forms.Screen.AllScreens[0];
        System.Windows.Forms.Screen scr1 = System.Windows.Forms.Screen.AllScreens[1];

        System.Drawing.Rectangle rect0 = scr0.WorkingArea;

        System.Drawing.Rectangle rect1 = scr1.WorkingArea;

        w1.Top = rect0.Top;
        w1.Left = rect0.Left;

        // On two or more screens MinorWindow starts at the second screen's working-area corner.
        wm.Top = rect1.Top;
        wm.Left = rect1.Left;
        w1.Show();
        wm.Owner = w1;

        SystemModel.GetInstance().MainWindow = w1;
        SystemModel.GetInstance().MinorWindow = wm;
        SystemModel.GetInstance().MyPlayWindow = wm;
      }
    }

    private void RecordLog(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
      // Marking the exception handled keeps the dispatcher running instead of ending the
      // application; the log entry is the exception text followed by its Source.
      e.Handled = true;
      Log.WriteLogToFile(e.Exception.ToString() + e.Exception.Source.ToString());
    }

    private static Assembly OnResolveAssembly(object sender, ResolveEventArgs args)
    {
      Assembly thisAssembly = Assembly.GetExecutingAssembly();
      AssemblyName assemblyName = new AssemblyName(args.Name);

      var path = assemblyName.Name + ".dll";
      // A non-invariant culture prefixes the culture name, so a request for MyLib with culture fr
      // looks up the resource fr\MyLib.dll.
      if (assemblyName.CultureInfo.Equals(System.Globalization.CultureInfo.InvariantCulture) == false) path = String.Format(@"{0}\{1}", assemblyName.CultureInfo, path);

      using (Stream stream = thisAssembly.GetManifestResourceStream(path))
      {
        // Returning null lets the runtime go on with its normal failed-resolution handling.
        if (stream == null) return null;
        var assemblyRawBytes = new byte[stream.Length];
        stream.Read(assemblyRawBytes, 0, assemblyRawBytes.Length);
        return Assembly.Load(assemblyRawBytes);
      }
    }
  }
}
