/*
 * Member states, with None as zero, the enum's default value.
 */
namespace DCS_100.MyUserControl
{
    public enum MemberState
    {
        None = 0,
        Mute = 1,
        speaking = 2,
        Forbidden = 3,
    }
}
