/*
 * Backs a report-settings dialog with check boxes for four report kinds and a list of export types
 * taken from the keys of a shared dictionary. Results are passed back through static members on
 * ReportData, not a return value. The constructor marks the request as cancelled up front, and
 * only the confirm command can clear that flag before it closes the window.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DCS_100.BasicClass;
using DCS_100.MyDatas;

namespace DCS_100
{
	public class ReportSettingViewModel : NotificationObject
	{
		#region 字段
		private bool _MembersReport;
		private bool _AttendanceReport;
		private bool _VoteReport;
		private bool _SummaryReport;
		private ObservableCollection<string> _ExportTypeCollection;
		private string _SelectExportType;
		private bool _IsExport;
		#endregion

		#region 属性
		public bool MembersReport
		{
			get { return _MembersReport; }
			set
			{
				_MembersReport = value;
				OnPropertyChanged(() => this.MembersReport);
			}
		}
		public bool AttendanceReport
		{
			get { return _AttendanceReport; }
			set
			{
				_AttendanceReport = value;
				OnPropertyChanged(() => this.AttendanceReport);
			}
		}
		public bool VoteReport
		{
			get { return _VoteReport; }
			set
			{
				_VoteReport = value;
				OnPropertyChanged(() => this.VoteReport);
			}
		}
		public bool SummaryReport
		{
			get { return _SummaryReport; }
			set
			{
				_SummaryReport = value;
				OnPropertyChanged(() => this.SummaryReport);
			}
		}
		public ObservableCollection<string> ExportTypeCollection
		{
			get { return _ExportTypeCollection; }
			set
			{
				_ExportTypeCollection = value;
				OnPropertyChanged(() => this.ExportTypeCollection);
			}
		}
		public string SelectExportType
		{
			get { return _SelectExportType; }
			set
			{
				_SelectExportType = value;
				OnPropertyChanged(() => this.SelectExportType);
			}
		}
		public bool IsExport
		{
			get { return _IsExport; }
			set
			{
				_IsExport = value;
				OnPropertyChanged(() => this.IsExport);
			}
		}
		#endregion
		#region 命令
		public RelayCommand<Window> ConfirmCommand { get; set; }
		#endregion

		public ReportSettingViewModel()
		{
			// Setting Cancel first means that closing the window any way other than confirm leaves
			// the request cancelled.
			ReportData.Cancel = true;
			ConfirmCommand = new RelayCommand<Window>(ConfirmExecute);
			IsExport = ReportData.IsExportReport;
			ExportTypeCollection = new ObservableCollection<string>();
			// Only the keys are listed; SelectExportType later holds one of these strings, or null
			// if none was picked.
			foreach(var item in ReportData.ExportTypeStringDictionary.Keys.ToList())
			{
				ExportTypeCollection.Add(item);
			}
		}

		#region 执行方法
		private void ConfirmExecute(Window obj)
		{
			// Confirming with no report kind checked still counts as cancelled, but the choices
			// and the export type are copied back either way.
			if(AttendanceReport || SummaryReport || VoteReport || MembersReport)
			{
				ReportData.Cancel = false;
			}
			else
			{
				ReportData.Cancel = true;
			}
			ReportData.AttendanceReport = this.AttendanceReport;
			ReportData.MembersReport = MembersReport;
			ReportData.SummaryReport = SummaryReport;
			// VoteReport is stored under the name ResultReport.
			ReportData.ResultReport = VoteReport;
			ReportData.ExportType = SelectExportType;
			obj.Close();
		}
		#endregion
	}
}
