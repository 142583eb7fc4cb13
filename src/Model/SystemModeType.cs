/*
 * Top-level system modes; MainHomePage is zero, so it is the default.
 */
namespace DCS_100.Model
{
    public enum SystemModeType
    {
        MainHomePage = 0,
        CreateConference = 1,
        LoadConference = 2,
        UserSetting = 3,
    }
}
