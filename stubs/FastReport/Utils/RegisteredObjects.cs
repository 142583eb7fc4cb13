// Stand-in for the outside FastReport report generator: the registry of report objects. It
// starts with the PDF export in an "Export" folder; AddConnection adds data connection types to
// a "Connections" folder.
using System;
using FastReport.Export.Pdf;

namespace FastReport.Utils
{
    public static class RegisteredObjects
    {
        private static readonly object gate = new object();
        private static readonly ObjectInfo connections;

        static RegisteredObjects()
        {
            Objects = new ObjectInfo(null, string.Empty);
            ObjectInfo exports = new ObjectInfo(null, "Export");
            exports.Items.Add(new ObjectInfo(typeof(PDFExport), "Export,Pdf"));
            connections = new ObjectInfo(null, "Connections");
            Objects.Items.Add(exports);
            Objects.Items.Add(connections);
        }

        /// <summary>The root of the registry.</summary>
        public static ObjectInfo Objects { get; private set; }

        /// <summary>Registers a data connection type; registering it again changes nothing.</summary>
        public static void AddConnection(Type connectionType)
        {
            if (connectionType == null)
            {
                throw new ArgumentNullException(nameof(connectionType));
            }
            lock (gate)
            {
                foreach (ObjectInfo item in connections.Items)
                {
                    if (item.Object == connectionType)
                    {
                        return;
                    }
                }
                connections.Items.Add(new ObjectInfo(connectionType, connectionType.Name));
            }
        }
    }
}
