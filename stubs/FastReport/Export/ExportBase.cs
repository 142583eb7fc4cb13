// Stand-in for the outside FastReport report generator: the base type of report exports, which
// the program picks out of the registered objects to list the export formats.
namespace FastReport.Export
{
    public abstract class ExportBase
    {
    }
}
