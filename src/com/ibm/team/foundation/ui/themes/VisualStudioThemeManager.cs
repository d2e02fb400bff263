/*
 * Answers the client's theme queries from the current Visual Studio theme, resolving ThemeColors
 * keys through ThemeColorProvider on every call. It also loads this assembly's themes resource
 * dictionary on first use. The members read Brush or Color straight from the lookup result, so
 * each key used must resolve to a solid-color brush.
 */
using System;
using System.Windows;
using System.Windows.Media;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.foundation.ui.themes
{
    public class VisualStudioThemeManager : com.ibm.team.foundation.core.client.IThemeManager
    {
        public VisualStudioThemeManager() { }
        
        public String GetWindowTextString()
        {
            // Returns the brush's string form, which for a solid brush is its color as #AARRGGBB
            // text.
            return ThemeColorProvider.GetThemedColor(ThemeColors.WindowTextKey).Brush.ToString();
        }

        public String GetColorStringForConributor()
        {
            // Picks the light blue brush when the window background is dark and the dark blue one
            // when it is light, then returns it as text.
            return ThemeColorProvider.GetLabelFontColor(ThemeColorProvider.GetThemedColor(ThemeColors.WindowKey), ThemeColorProvider.GetThemedColor(ThemeColors.FontLightBlue).Brush, ThemeColorProvider.GetThemedColor(ThemeColors.FontDarkBlue).Brush).ToString();
        }

        public SolidColorBrush GetSolidColorForConflict()
        {
            return ThemeColorProvider.GetThemedColor(ThemeColors.FontMediumBrown).Brush as SolidColorBrush;
        }
        
        public SolidColorBrush GetSolidColorForWindowText()
        {
            return ThemeColorProvider.GetThemedColor(ThemeColors.WindowTextKey).Brush as SolidColorBrush;
        }

        public SolidColorBrush GetSolidColorForDeletedText()
        {
            return (ThemeColorProvider.GetThemedColor(ThemeColors.GrayText).Brush as SolidColorBrush);
        }

        public System.Windows.Media.Color GetWindowColor()
        {
            return ThemeColorProvider.GetThemedColor(ThemeColors.WindowKey).Color;
        }

        public Uri GetResourceDictionaryUri()
        {
            // The pack URI names the assembly and the XAML path inside it. Renaming either breaks
            // loading.
            return new Uri("pack://application:,,,/Client;component/src/com/ibm/team/foundation/ui/themes/ThemesResourceDictionary.xaml", UriKind.Absolute);
        }

        private ResourceDictionary resourceDictionary;
        public ResourceDictionary GetResourceDictionary()
        {
            // Built on the first call and cached, so later calls get the same dictionary instance.
            return this.resourceDictionary ??
                (this.resourceDictionary = new ResourceDictionary { Source = GetResourceDictionaryUri() });
        }
    }

    public static class ThemeColors
    {
        /// <summary>
        /// Each value is a VsBrushes property name used as the lookup key.
        /// </summary>
        public const String WindowTextKey = "WindowTextKey";
        public const String WindowKey = "WindowKey";
        public const String FontLightBlue = "VizSurfaceSteelBlueLightKey";
        public const String FontMediumBlue = "VizSurfaceSteelBlueMediumKey";
        public const String FontMediumBrown = "VizSurfaceBrownMediumKey";
        public const String GrayText = "GrayTextKey";
        public const String FontStrongDarkBlue = "VizSurfaceStrongBlueDarkKey";
        public const String FontDarkBlue = "VizSurfaceSteelBlueDarkKey";
    }
}
