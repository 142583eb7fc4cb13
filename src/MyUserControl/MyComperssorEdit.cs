/*
 * Builds a compressor editor from five labelled sliders whose values are kept in glimtData. A user
 * move copies all five sliders into glimtData and raises OnNoiseGateControlChangedEvent.
 * setLimitData_fresh and RefreshControl work the other way, writing glimtData into the sliders
 * with the refreshing flag set, so no event is raised.
 */
using Lib.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DCS_100.MyUserControl
{
    /// <summary>
    /// 压缩器参数编辑: 门限, 比例, 启动, 释放, 增益; 用户改变参数时发出 OnNoiseGateControlChangedEvent
    /// </summary>
    public class MyComperssorEdit : UserControl
    {
        public delegate void noiseGateControlChanged(object sender);

        public event noiseGateControlChanged OnNoiseGateControlChangedEvent;

        public LimitEdit glimtData { get; } = new LimitEdit();

        /// <summary>
        /// Each slider runs from 0 to its given maximum in whole steps; for example, threshold
        /// spans 0..7 and ratio 0..23.
        /// </summary>
        private readonly Slider threshold = NewSlider(7);
        private readonly Slider ratio = NewSlider(23);
        private readonly Slider attack = NewSlider(100);
        private readonly Slider release = NewSlider(100);
        private readonly Slider gain = NewSlider(24);
        /// <summary>
        /// True only inside RefreshControl, so slider changes made there neither write back nor
        /// notify.
        /// </summary>
        private bool refreshing;

        public MyComperssorEdit()
        {
            StackPanel panel = new StackPanel();
            Add(panel, "Threshold", threshold);
            Add(panel, "Ratio", ratio);
            Add(panel, "Attack", attack);
            Add(panel, "Release", release);
            Add(panel, "Gain", gain);
            Content = panel;
        }

        /// <summary>
        /// 显示给出的参数, 不发出事件
        /// </summary>
        public void setLimitData_fresh(LimitEdit limitEdit)
        {
            glimtData.copyLimitData(limitEdit);
            RefreshControl();
        }

        public void RefreshControl()
        {
            refreshing = true;
            // A slider coerces its value into its range, so a stored value above the maximum shows
            // at the maximum.
            threshold.Value = glimtData.limit_threshold;
            ratio.Value = glimtData.limit_ratio;
            attack.Value = glimtData.limit_attack;
            release.Value = glimtData.limit_release;
            gain.Value = glimtData.limit_gain;
            refreshing = false;
        }

        private static Slider NewSlider(int maximum)
        {
            return new Slider() { Minimum = 0, Maximum = maximum, IsSnapToTickEnabled = true, TickFrequency = 1, Width = 140 };
        }

        private void Add(StackPanel panel, string name, Slider slider)
        {
            TextBlock value = new TextBlock() { Width = 30 };
            slider.ValueChanged += (s, e) =>
            {
                // The value label updates even during a refresh, so it always matches its slider.
                value.Text = slider.Value.ToString();
                if (refreshing) return;
                // A change to any one slider rewrites all five fields, and the casts drop any
                // fraction.
                glimtData.limit_threshold = (byte)threshold.Value;
                glimtData.limit_ratio = (byte)ratio.Value;
                glimtData.limit_attack = (int)attack.Value;
                glimtData.limit_release = (int)release.Value;
                glimtData.limit_gain = (byte)gain.Value;
                OnNoiseGateControlChangedEvent?.Invoke(this);
            };
            StackPanel row = new StackPanel() { Orientation = Orientation.Horizontal };
            row.Children.Add(new TextBlock() { Text = name, Width = 70 });
            row.Children.Add(slider);
            row.Children.Add(value);
            panel.Children.Add(row);
        }
    }
}
