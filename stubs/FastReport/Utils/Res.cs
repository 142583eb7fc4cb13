// Stand-in for the outside FastReport report generator: display texts of registry entries,
// one language (English): the text of the PDF export, the one entry the program shows.
using System.Collections.Generic;

namespace FastReport.Utils
{
    public static class Res
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>()
        {
            { "Export,Pdf", "pdf" },
        };

        /// <summary>The text for a resource id, or the id itself when there is none.</summary>
        public static string TryGet(string id)
        {
            string text;
            if (id != null && texts.TryGetValue(id, out text))
            {
                return text;
            }
            return id;
        }
    }
}
