/*
 * Operation sections one to four; none is zero, the default value.
 */
namespace DCS_100.Model
{
    public enum OperationSection
    {
        none = 0,
        first = 1,
        second = 2,
        third = 3,
        forth = 4,
    }
}
