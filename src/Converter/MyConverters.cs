/*
 * Supplies one-way binding converters built from lambdas. Each FuncConverter passes the bound
 * value to its function and ignores target type, parameter and culture. ConvertBack throws, so
 * these converters fit only one-way bindings.
 */
using DCS_100.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DCS_100.Converter
{
    /// <summary>
    /// 界面绑定用的转换器
    /// </summary>
    public static class MyConverters
    {
        /// <summary>
        /// 音量序号 → FinalConst.VolumeArray 中的文字
        /// </summary>
        public static IValueConverter VolumeValeConverter { get; } = new FuncConverter(value => FinalConst.VolumeArray[(int)value]);

        /// <summary>
        /// 秒数 → mm:ss
        /// </summary>
        public static IValueConverter TimeToStringConverter { get; } = new FuncConverter(value => new DateTime((long)value * FinalConst.TransformParam_Datetime).ToString("mm:ss"));

        /// <summary>
        /// 单元 TalkID → 单元序号 (6657 → 1, 6720 → 64, 6913 → 65)
        /// </summary>
        public static IValueConverter TalkIDToStringConverter { get; } = new FuncConverter(value => ((int)value <= 6720 ? (int)value - 6656 : (int)value - 6848).ToString());

        private class FuncConverter : IValueConverter
        {
            private readonly Func<object, object> convert;

            public FuncConverter(Func<object, object> convert)
            {
                this.convert = convert;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // The bound value arrives as object and each lambda unboxes it. For example,
                // TalkIDToStringConverter on 6914 takes the second branch: 6914 - 6848 = 66.
                return convert(value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
