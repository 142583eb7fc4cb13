// Stand-in for the outside control library Lib.Controls.MyControls: TComboBox, a ComboBox that
// carries a band number (iTg) and raises SelectionChanging only when the user picks an entry;
// setSelectindex (the program's way of showing a value) raises nothing.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Lib.Controls
{
    public class SelectionChangingEventArgs : EventArgs
    {
    }

    public delegate void SelectionChangingEventHandler(object sender, SelectionChangingEventArgs e);

    /// <summary>
    /// When the page sets no iTg it is read from the number the control's name ends with
    /// ("cbxeqType3" is band 3). A box given no items by the page shows the EQ band filter
    /// types (index 0 peaking, 1 low shelf, 2 high shelf) once loaded.
    /// </summary>
    public class TComboBox : ComboBox
    {
        private static readonly string[] DefaultItems = { "PEQ", "LSF", "HSF" };

        private int? _iTg;
        private bool _fromCode;
        private int _wanted = -1;

        /// <summary>Raised after the user has picked a different entry; SelectedIndex is the new one.</summary>
        public event SelectionChangingEventHandler SelectionChanging;

        public TComboBox()
        {
            MinWidth = 70;
            Loaded += OnLoaded;
        }

        public int iTg
        {
            get { return _iTg ?? Math.Max(0, NameIndex.Trailing(Name)); }
            set { _iTg = value; }
        }

        /// <summary>Selects an entry from code without raising SelectionChanging.</summary>
        public void setSelectindex(int index)
        {
            _wanted = index;
            _fromCode = true;
            try
            {
                SelectedIndex = index >= 0 && index < Items.Count ? index : -1;
            }
            finally
            {
                _fromCode = false;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // A pick from the open list or with the keyboard is the user's; anything else
            // (setSelectindex, a new ItemsSource) is the program's.
            if (_fromCode || SelectedIndex < 0 || !(IsDropDownOpen || IsKeyboardFocusWithin))
                return;
            _wanted = SelectedIndex;
            SelectionChanging?.Invoke(this, new SelectionChangingEventArgs());
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ItemsSource == null && Items.Count == 0)
            {
                _fromCode = true;
                try
                {
                    ItemsSource = DefaultItems;
                }
                finally
                {
                    _fromCode = false;
                }
                setSelectindex(_wanted);
            }
        }
    }
}
