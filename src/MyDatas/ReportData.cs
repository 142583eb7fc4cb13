/*
 * Holds static report-export settings and builds, once in the static constructor, the list of
 * export formats offered to the user. ExportTypeCollection and ExportTypeDictionary receive the
 * same labels in the same order, so a label picked from the collection looks up its FastReport
 * ObjectInfo in the dictionary.
 */
using DCS_100.Model;
using FastReport;
using FastReport.Export;
using FastReport.Export.Pdf;
using FastReport.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DCS_100.MyDatas
{
    public static class ReportData
    {
        #region 属性
        public static bool AttendanceReport { get; set; }
        public static bool ResultReport { get; set; }
        public static bool SummaryReport { get; set; }
        public static bool MembersReport { get; set; }
        public static bool IsExportReport { get; set; }

        /// <summary>
        /// 报告导出类型与显示字符串的对应集合
        /// </summary>
        public static Dictionary<string, string> ExportTypeStringDictionary { get; set; }
        
        public static string ExportType { get; set; }
        public static FastReportOperation FastReportOperation { get; set; }
        public static bool Cancel { get; set; }

        public static ObservableCollection<string> ExportTypeCollection { get; set; }
        public static Dictionary<string, ObjectInfo> ExportTypeDictionary { get; set; }

        #endregion 属性

        #region 构造函数

        static ReportData()
        {
            FastReportOperation = new FastReportOperation();
            ExportTypeStringDictionary = new Dictionary<string, string>();
            // Fixed map from five labels to display strings, separate from the two lists built
            // below.
            ExportTypeStringDictionary.Add("pdf...", "Adobe Acrobat...");
            ExportTypeStringDictionary.Add("XML (Excel) table...", "XML (Excel) table...");
            ExportTypeStringDictionary.Add("Excel 2007 file...", "Excel 2007 file...");
            ExportTypeStringDictionary.Add("Excel 97 file...", "Excel 97 file...");
            ExportTypeStringDictionary.Add("Word 97...", "Microsoft Word 2007 file...");

            ExportTypeCollection = new ObservableCollection<string>();
            ExportTypeDictionary = new Dictionary<string, ObjectInfo>();
            List<FastReport.Utils.ObjectInfo> list = new List<FastReport.Utils.ObjectInfo>();
            // Fills the list with every object registered with FastReport; the loop below keeps
            // only the export ones.
            RegisteredObjects.Objects.EnumItems(list);

            //添加储存fpx文件这种格式
            ExportTypeCollection.Add("Save to .fpx file");
            // The null ObjectInfo marks this entry as saving the report file rather than exporting
            // through an exporter.
            ExportTypeDictionary.Add("Save to .fpx file", null);
            
            //通过enumItemsObjectInfo来判断这种格式是否在继承与export这个类，如果不是则不再继续后面添加格式的流程

            foreach (var ObjectInfo in list)
            {
                  // Entries with no type, or with a type not derived from ExportBase, are skipped.
                  if (ObjectInfo.Object != null && (ObjectInfo.Object.IsSubclassOf(typeof(ExportBase))))
                {
                    // The label is Res.TryGet's text for the object plus "...". Two exporters
                    // yielding the same label would make Add throw and fail the type initializer.
                    string itemString = Res.TryGet(ObjectInfo.Text) + "...";
                    ExportTypeCollection.Add(itemString);
                    ExportTypeDictionary.Add(itemString, ObjectInfo);
                }
            }
        }
        #endregion 构造函数
    }
}
