// Stand-in for the outside ExtendedString library: string helpers called as extension methods.
// It has RightJustified, which DCS_100 uses to build camera preset labels.
namespace ExtendedString
{
    public static class StringExtensions
    {
        /// <summary>
        /// Right-justifies the text in a field of the given width by putting fill characters in
        /// front of it, e.g. "1)".RightJustified(3, '0') gives "01)". Text already as wide or wider
        /// is returned unchanged; null counts as empty text.
        /// </summary>
        public static string RightJustified(this string text, int width, char fill)
        {
            string value = text ?? string.Empty;
            if (value.Length >= width)
            {
                return value;
            }
            return new string(fill, width - value.Length) + value;
        }
    }
}
