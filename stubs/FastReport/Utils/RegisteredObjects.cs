// Stand-in for the outside FastReport report generator: the registry of report objects. It
// holds the PDF export in an "Export" folder. AddConnection accepts data connection types.
using System;
using FastReport.Export.Pdf;

namespace FastReport.Utils
{
    public static class RegisteredObjects
    {
        static RegisteredObjects()
        {
            Objects = new ObjectInfo(null, string.Empty);
            ObjectInfo exports = new ObjectInfo(null, "Export");
            exports.Items.Add(new ObjectInfo(typeof(PDFExport), "Export,Pdf"));
            Objects.Items.Add(exports);
        }

        /// <summary>The root of the registry.</summary>
        public static ObjectInfo Objects { get; private set; }

        /// <summary>
        /// Registers a data connection type. The program never reads connections back, so the
        /// type is not kept.
        /// </summary>
        public static void AddConnection(Type connectionType)
        {
        }
    }
}
