/*
 * Resolves a Visual Studio color key to the current theme's solid brush, its color and RGB text.
 * It matches the key to a VsBrushes property name, then looks up the matching resource through
 * FindResource.
 */
using System.Windows;
using Microsoft.VisualStudio.Shell;
using System.Windows.Media;
using System.Reflection;
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.foundation.ui.themes
{
    public class ThemeColor
    {
        public String ColorKey { get; set; }
        public String RGB { get; set; }
        public Brush Brush { get; set; }
        public Color Color { get; set; }
    }

    // We need a class by inheriting FrameworkElement to invoke FindResource() function.
    public class ThemeColorGenerator : FrameworkElement {
        public ThemeColor GetThemedColor(String colorKey)
        {
            foreach (PropertyInfo oPropertyInfo in typeof(VsBrushes).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                if (oPropertyInfo.Name == colorKey)
                {
                    ThemeColor tc = new ThemeColor();
                    // Removes the last three characters and adds the prefix, so "WindowTextKey"
                    // looks up "VsBrush.WindowText".
                    String visualBrushKey = "VsBrush." + oPropertyInfo.Name.Remove(oPropertyInfo.Name.Length - 3, 3);
                    Brush brush = (Brush)this.FindResource(visualBrushKey);
                    if (brush is SolidColorBrush)
                    {
                        SolidColorBrush scb = brush as SolidColorBrush;
                        Color color = scb.Color;
                        tc.Brush = scb;
                        tc.Color = scb.Color;
                        // Formatted with a leading space and parentheses, for example "
                        // (255,255,255)".
                        tc.RGB = String.Format(" ({0},{1},{2})", color.R, color.G, color.B);
                        return tc;
                    }  
                }
            }
            // Null when no property has this name or its brush is not a SolidColorBrush.
            return null;
        }
    }
}
