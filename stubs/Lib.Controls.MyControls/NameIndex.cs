// Stand-in for the outside control library Lib.Controls.MyControls: helper that reads a band
// number from the end of a control's name ("spinFreq_3", "cbxeqType8"), used when the page does
// not give the control its band number itself.
namespace Lib.Controls
{
    internal static class NameIndex
    {
        /// <summary>The number the name ends with, or -1 when it ends with no digit.</summary>
        internal static int Trailing(string name)
        {
            if (string.IsNullOrEmpty(name))
                return -1;
            int start = name.Length;
            while (start > 0 && char.IsDigit(name[start - 1]))
                start--;
            if (start == name.Length || name.Length - start > 6)
                return -1;
            return int.Parse(name.Substring(start));
        }
    }
}
