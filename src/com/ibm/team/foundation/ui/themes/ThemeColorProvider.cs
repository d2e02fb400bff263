/*
 * Gives static access to one shared ThemeColorGenerator, plus a helper that picks a label brush by
 * background brightness.
 */
using System.Windows;
using System.Windows.Media;
using com.ibm.team.RTC.NET.diagnostic;

using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.foundation.ui.themes
{
    public static class ThemeColorProvider
    {
        static readonly ThemeColorGenerator Mygenerator = new ThemeColorGenerator();

        public static ThemeColor GetThemedColor(string colorKey)
        {
            return Mygenerator.GetThemedColor(colorKey);
        }

        public static Brush GetLabelFontColor(ThemeColor color, Brush lightKey, Brush darkKey)  
        {
            Color c = color.Color;
            // Weighted sum of linear RGB: black gives 0 and returns lightKey, while white gives 1
            // and returns darkKey.
            if ((0.2126 * c.ScR + 0.7152 * c.ScG + 0.0722 * c.ScB) < 0.5)
            {
                return lightKey;
            }
            else
            {
                return darkKey;
            }
        }
    }
  
}
