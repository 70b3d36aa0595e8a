/*
 * Turns a size value, read as kilobytes, into short text with a KB, MB or G suffix, dividing by
 * 1024 for each step up and rounding to two decimals.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Infrastructure.Extension;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// 工程大小格式化
    /// </summary>
    [Export(typeof(IProjectSizeFormatProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProjectSizeFormatProvider : IProjectSizeFormatProvider
    {
        #region 常量

        const string GigaByte = "G";
        const string MegaByte = "MB";
        const string KiloByte = "KB";
        /// <summary>
        /// Divisor between units: one step takes KB to MB, and two steps take KB to G.
        /// </summary>
        const int BaseValue = 1024;

        #endregion 常量 

        #region IProjectSizeFormatProvider 成员

        /// <summary>
        /// 格式化工程大小
        /// </summary>
        /// <param name="value">
        /// 工程大小
        /// </param>
        /// <returns>
        /// 格式化后的工程大小
        /// </returns>
        public string GetFormattedProjectSize(object value)
        {
            if (value != null)
            {
                // value is parsed from its ToString text with the invariant culture, so a
                // non-numeric value throws FormatException. A null value returns null.
                double valueDouble = double.Parse(value.ToString(), CultureInfo.InvariantCulture);
                double baseValueDouble = double.Parse(BaseValue.ToString(CultureInfo.InvariantCulture),
                                                  CultureInfo.InvariantCulture);
                // Worked cases: 512 gives "512KB"; 2048 gives 2, hence "2MB"; 1500000 gives
                // 1464.84, which exceeds 1024, so it becomes 1.43 and "1.43G". Exactly 1048576
                // gives 1024, which is not above 1024, hence "1024MB".
                if (valueDouble >= baseValueDouble)
                {
                    double tempValueDouble = valueDouble / baseValueDouble;
                    if (tempValueDouble > baseValueDouble)
                    {
                        tempValueDouble = tempValueDouble / baseValueDouble;
                        return Math.Round(tempValueDouble, 2).ToString(CultureInfo.InvariantCulture) + GigaByte;
                    }
                    else
                    {
                        return Math.Round(tempValueDouble, 2).ToString(CultureInfo.InvariantCulture) + MegaByte;
                    }
                }
                else
                {
                    // Below 1024 the original value is printed unrounded with its own ToString,
                    // not with the invariant culture.
                    return value + KiloByte;
                }
            }
            return null;
        }

        #endregion
    }
}
