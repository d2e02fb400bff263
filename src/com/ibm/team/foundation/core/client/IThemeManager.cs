using System;
using System.Windows;
using System.Windows.Media;

namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// The colours and resources of the host's current theme; the host sets one in
    /// ClientEnvironment.ThemeManager.
    /// </summary>
    public interface IThemeManager
    {
        string GetWindowTextString();

        string GetColorStringForConributor();

        SolidColorBrush GetSolidColorForConflict();

        SolidColorBrush GetSolidColorForWindowText();

        SolidColorBrush GetSolidColorForDeletedText();

        Color GetWindowColor();

        Uri GetResourceDictionaryUri();

        ResourceDictionary GetResourceDictionary();
    }
}
