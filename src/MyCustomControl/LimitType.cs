/*
 * Two limit kinds, Gate and Compressor; Gate is zero, the default.
 */
namespace DCS_100.MyCustomControl
{
    public enum LimitType
    {
        Gate = 0,
        Compressor = 1,
    }
}
