/*
 * Rotates any UIElement about its own centre by an attached Angle in degrees, rebuilding the
 * element's render transform on each change.
 */
using System.Windows;
using System.Windows.Media;

namespace DCS_100.AttachedPropertys
{
    /// <summary>
    /// 旋转音量度盘: 设置元素围绕中心旋转的角度
    /// </summary>
    public static class RotationProperty
    {
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.RegisterAttached("Angle", typeof(double), typeof(RotationProperty),
                new PropertyMetadata(0.0, OnAngleChanged));

        public static double GetAngle(UIElement element)
        {
            return (double)element.GetValue(AngleProperty);
        }

        public static void SetAngle(UIElement element, double value)
        {
            element.SetValue(AngleProperty, value);
        }

        private static void OnAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            // Replaces any RenderTransform already on the element. WPF calls this only when the
            // value changes, so the default 0.0 leaves the element untouched until another angle
            // is set.
            element.RenderTransform = new RotateTransform((double)e.NewValue);
        }
    }
}
