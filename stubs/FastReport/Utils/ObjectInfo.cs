// Stand-in for the outside FastReport report generator: one entry of the registry of report
// objects (the PDF export and its folder). An entry without a type is a folder of entries.
using System;
using System.Collections.Generic;

namespace FastReport.Utils
{
    public class ObjectInfo
    {
        internal ObjectInfo(Type objectType, string text)
        {
            Object = objectType;
            Text = text;
            Items = new List<ObjectInfo>();
        }

        /// <summary>The registered type; null for a folder.</summary>
        public Type Object { get; private set; }

        /// <summary>The resource id of the entry's display text (see Res.TryGet).</summary>
        public string Text { get; private set; }

        internal List<ObjectInfo> Items { get; private set; }

        /// <summary>Adds every entry below this one, depth first, to the list.</summary>
        public void EnumItems(List<ObjectInfo> list)
        {
            foreach (ObjectInfo item in Items)
            {
                list.Add(item);
                item.EnumItems(list);
            }
        }
    }
}
