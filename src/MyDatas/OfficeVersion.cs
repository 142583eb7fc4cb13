/*
 * Office versions in ascending order after VNone, which is zero and the default.
 */
namespace DCS_100.MyDatas
{
    public enum OfficeVersion
    {
        VNone = 0,
        V2003 = 1,
        V2007 = 2,
        V2010 = 3,
        V2013 = 4,
        V2016 = 5,
    }
}
