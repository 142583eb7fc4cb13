/*
 * Device page identifiers with explicit, non-contiguous values; 6, 8 and 9 are unused.
 */
namespace DCS_100.Model
{
    public enum DevicePage
    {
        Main = 0,
        Vote = 1,
        FBC = 2,
        EQ = 3,
        LockSetting = 4,
        Unlock = 5,
        Camera = 7,
        SignIn = 10,
    }
}
