/*
 * Camera control protocols PELCO_D, PELCO_P and VISCA; PELCO_D is the default.
 */
namespace DCS_100.ViewModel
{
    public enum ProtocolType
    {
        PELCO_D = 0,
        PELCO_P = 1,
        VISCA = 2,
    }
}
