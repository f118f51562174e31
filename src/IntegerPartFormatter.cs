/*
 * Formats a double as a rounded whole number followed by 分; other values pass through unchanged,
 * and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace NotManualCounter
{
    /// <summary>
    /// double の値を整数に丸めて「n分」の形式で返すコンバーター。
    /// </summary>
    public class IntegerPartFormatter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo? culture)
        {
            if (value is double d)
            {
                // Rounds to the nearest integer with ties to even, so 2.5 gives 2分 and 3.5 gives
                // 4分.
                int intPart = System.Convert.ToInt32(d);
                return intPart.ToString("D") + "分";
            }
            return value;
        }

        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo? culture)
            => throw new NotSupportedException();
    }
}
