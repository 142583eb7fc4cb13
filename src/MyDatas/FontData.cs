/*
 * Builds font lookup tables once, when the static constructor runs on first use of the class.
 * Installed System.Drawing families are mapped to their bare names, WPF system families are
 * indexed by their zh-CN, zh-TW and en-US family names, and a fixed list of point sizes is set.
 * GotFontFamily resolves a name against the three WPF tables in a set order, so a name given in
 * any of those languages finds the same family.
 */
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace DCS_100.MyDatas
{
    public static class FontData
    {
        /// <summary>
        /// Public mutable field, replaced wholesale by the static constructor with the sizes listed
        /// there.
        /// </summary>
        public static List<double> FontSizeList = new List<double>();

        public static Dictionary<System.Drawing.FontFamily, string> DrawingFontFamilyDictionary { get; private set; } = new Dictionary<System.Drawing.FontFamily, string>();
        public static Dictionary<string, System.Windows.Media.FontFamily> CN_MediaFontFamilyDictionary { get; private set; } = new Dictionary<string, System.Windows.Media.FontFamily>();
        public static Dictionary<string, System.Windows.Media.FontFamily> TW_MediaFontFamilyDictionary { get; private set; } = new Dictionary<string, System.Windows.Media.FontFamily>();
        public static Dictionary<string, System.Windows.Media.FontFamily> US_MediaFontFamilyDictionary { get; private set; } = new Dictionary<string, System.Windows.Media.FontFamily>();

        public static Dictionary<string, System.Windows.Media.FontFamily> MediaFontFamilyDictionary { get; private set; } = new Dictionary<string, System.Windows.Media.FontFamily>();

        static FontData()
        {
            InstalledFontCollection installedFontCollection = new InstalledFontCollection();
            System.Drawing.FontFamily[] drawingFontFamilies = installedFontCollection.Families;
            foreach (var drawingFontFamily in drawingFontFamilies)
            {
                // Keyed by the family object, so each installed family gets one entry; the value
                // is the name extracted by GetFontStyleName.
                DrawingFontFamilyDictionary.Add(drawingFontFamily, GetFontStyleName(drawingFontFamily));
            }

            foreach (var mediaFontFamily in System.Windows.Media.Fonts.SystemFontFamilies)
            {
                // FamilyNames maps a language tag to the family's name in that language; a family
                // without a name for a given tag is simply left out of that table.
                var languages = mediaFontFamily.FamilyNames;

                if (languages.ContainsKey(System.Windows.Markup.XmlLanguage.GetLanguage("zh-CN"))
                    && languages.TryGetValue(System.Windows.Markup.XmlLanguage.GetLanguage("zh-CN"), out string cn_name))
                {
                    // Add throws on a name already present, and an exception here fails the whole
                    // type initializer, making every later use of FontData throw.
                    CN_MediaFontFamilyDictionary.Add(cn_name, mediaFontFamily);
                }

                if (languages.ContainsKey(System.Windows.Markup.XmlLanguage.GetLanguage("zh-TW"))
                    && languages.TryGetValue(System.Windows.Markup.XmlLanguage.GetLanguage("zh-TW"), out string tw_name))
                {
                    TW_MediaFontFamilyDictionary.Add(tw_name, mediaFontFamily);
                }
                if (languages.ContainsKey(System.Windows.Markup.XmlLanguage.GetLanguage("en-US"))
                    && languages.TryGetValue(System.Windows.Markup.XmlLanguage.GetLanguage("en-US"), out string en_name))
                {
                    US_MediaFontFamilyDictionary.Add(en_name, mediaFontFamily);
                }
            }

            double[] arrfontSize = { 8, 9, 10, 10.5, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 40, 44, 48, 54, 60, 66, 72, 80, 88, 96 };
            FontSizeList = arrfontSize.ToList();
        }

        public static bool GotFontFamily(string fontName, out System.Windows.Media.FontFamily fontFamily)
        {
            // en-US is tried first, then zh-CN, then zh-TW. The first table holding the exact,
            // case-sensitive name wins, and fontFamily is null when none does.
            if (US_MediaFontFamilyDictionary.TryGetValue(fontName, out System.Windows.Media.FontFamily fontFamily1))
            {
                fontFamily = fontFamily1;
                return true;
            }
            else if (CN_MediaFontFamilyDictionary.TryGetValue(fontName, out System.Windows.Media.FontFamily fontFamily2))
            {
                fontFamily = fontFamily2;
                return true;
            }
            else if (TW_MediaFontFamilyDictionary.TryGetValue(fontName, out System.Windows.Media.FontFamily fontFamily3))
            {
                fontFamily = fontFamily3;
                return true;
            }
            else
            {
                fontFamily = null;
                return false;
            }
        }
        private static string GetFontStyleName(System.Drawing.FontFamily fontFamily)
        {
            System.Text.StringBuilder fontFamilyString = new System.Text.StringBuilder(fontFamily.ToString());
            // ToString gives text like "[FontFamily: Name=Arial]"; removing the 18-character
            // prefix "[FontFamily: Name=" and the trailing bracket leaves "Arial".
            fontFamilyString.Remove(0, 18);
            fontFamilyString.Remove(fontFamilyString.Length - 1, 1);
            return fontFamilyString.ToString();
        }
    }
}
