namespace DCS_100.Model
{
    /// <summary>
    /// 报告操作; ReportData 创建并保存它, 现有代码没有调用它的成员
    /// </summary>
    public class FastReportOperation
    {
    }
}
