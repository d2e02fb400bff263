using System.Net;
using System.Text.RegularExpressions;

namespace com.ibm.team.feeds.text
{
    /// <summary>
    /// Text that comes as XML/HTML markup (e.g. a feed item's title): getPlainText drops the
    /// tags and decodes the character references.
    /// </summary>
    public class XMLString
    {
        private static readonly Regex Tag = new Regex("<[^>]*>", RegexOptions.Compiled);
        private readonly string xmlText;

        private XMLString(string xmlText)
        {
            this.xmlText = xmlText ?? string.Empty;
        }

        public static XMLString createFromXMLText(string xmlText)
        {
            return new XMLString(xmlText);
        }

        public string getPlainText()
        {
            return WebUtility.HtmlDecode(Tag.Replace(xmlText, string.Empty));
        }
    }
}
