/*
 * Member queue positions; Present is zero, so it is the default value.
 */
namespace DCS_100.MyUserControl
{
    public enum MemberWaitingState
    {
        Present = 0,
        NextInQueue = 1,
        Waiting = 2,
        NotInQueue = 3,
    }
}
