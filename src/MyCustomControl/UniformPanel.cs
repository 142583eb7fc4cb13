using System.Windows.Controls.Primitives;

namespace DCS_100.MyCustomControl
{
    /// <summary>
    /// 子元素等分排列的面板
    /// </summary>
    public class UniformPanel : UniformGrid
    {
    }
}
