/*
 * Registers controls under group names through an attached property, so code can find them in the
 * shared static GroupControls dictionary. Setting GroupName on a control runs OnGroupNameChanged.
 * That method creates the group's list on first use and appends the control to it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DCS_100.AttachedPropertys
{
    /// <summary>
    /// 把控件登记到一个组名下, 代码可以按组名找到这些控件
    /// </summary>
    public static class GroupProperty
    {
        /// <summary>
        /// Keyed by group name. Each list keeps controls in the order their GroupName values were
        /// set.
        /// </summary>
        public static Dictionary<string, List<Control>> GroupControls { get; } = new Dictionary<string, List<Control>>();

        public static readonly DependencyProperty GroupNameProperty =
            DependencyProperty.RegisterAttached("GroupName", typeof(string), typeof(GroupProperty),
                new PropertyMetadata(null, OnGroupNameChanged));

        public static string GetGroupName(Control control)
        {
            return (string)control.GetValue(GroupNameProperty);
        }

        public static void SetGroupName(Control control, string value)
        {
            control.SetValue(GroupNameProperty, value);
        }

        private static void OnGroupNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string group = (string)e.NewValue;
            if (!GroupControls.TryGetValue(group, out List<Control> list))
                GroupControls[group] = list = new List<Control>();
            list.Add((Control)d);
        }
    }
}
