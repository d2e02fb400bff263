/*
 * Turns simple HTML into plain text: line breaks become newlines and every tag is removed.
 */
using System;
using System.Text.RegularExpressions;

namespace com.ibm.team.foundation.ui.util
{
    public class HtmlToStringConverter
    {
        public static string Convert(string text)
        {
            text = text.Replace("<br/>", "\n");
            return Regex.Replace(text, "<(.|\n)*?>", string.Empty);
        }
    }
}
