// Stand-in for the outside FastReport report generator: the PDF export, registered as an export
// format (see Utils/RegisteredObjects.cs).
namespace FastReport.Export.Pdf
{
    public class PDFExport : ExportBase
    {
    }
}
