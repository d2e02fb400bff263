using System.Windows;

namespace com.ibm.team.feeds.view.javascript
{
    /// <summary>A font's name and height, e.g. the platform's message font that item labels start with.</summary>
    public class FontData
    {
        public FontData(string fontName, int height)
        {
            FontName = fontName;
            Height = height;
        }

        public string FontName { get; private set; }

        public int Height { get; private set; }

        public static FontData GetDefaultFont()
        {
            return new FontData(SystemFonts.MessageFontFamily.Source, (int)SystemFonts.MessageFontSize);
        }
    }
}
