// Stand-in for the outside control library Lib.Controls.MyControls: TraverseChildrenControls
// lists the elements below a visual.
using System.Collections.Generic;
using System.Windows.Media;

namespace Lib.Controls
{
    public class TraverseChildrenControls
    {
        /// <summary>
        /// The visual children of <paramref name="parent"/> down to <paramref name="depth"/>
        /// levels (1 = direct children only), parents before their children.
        /// </summary>
        public List<Visual> GetChildren(Visual parent, int depth)
        {
            List<Visual> result = new List<Visual>();
            Collect(parent, depth, result);
            return result;
        }

        private static void Collect(Visual parent, int depth, List<Visual> result)
        {
            if (parent == null || depth <= 0)
                return;
            int n = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < n; i++)
            {
                Visual child = VisualTreeHelper.GetChild(parent, i) as Visual;
                if (child == null)
                    continue;
                result.Add(child);
                Collect(child, depth - 1, result);
            }
        }
    }
}
