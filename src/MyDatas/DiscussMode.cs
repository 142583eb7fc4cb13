/*
 * Discussion modes FIFO and Buzzer; FIFO is zero, so it is the default.
 */
namespace DCS_100.MyDatas
{
    public enum DiscussMode
    {
        FIFO = 0,
        Buzzer = 1,
    }
}
