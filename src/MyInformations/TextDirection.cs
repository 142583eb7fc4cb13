/*
 * Text orientation choice; Horizontal is zero, so it is the default.
 */
namespace DCS_100.MyInformations
{
    public enum TextDirection
    {
        Horizontal = 0,
        Vertical = 1,
    }
}
