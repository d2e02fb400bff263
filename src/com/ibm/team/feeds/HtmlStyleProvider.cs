/*
 * Builds the CSS that feed HTML pages embed and returns it as one string made of two style
 * elements, one after the other. It also composes a WPF pack URI for a Style.css resource inside
 * this assembly. GetHtmlStyle keeps no state, and each call builds a new string. The second style
 * element comes later in the page, so its rules win over rules of equal specificity in the first;
 * wherever both blocks style the same selector, the second block decides the look.
 */
using System;
using System.Linq;
using System.Text;
using com.ibm.team.feeds.view.javascript;
using System.Windows;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// This class provides CSS styles to be used to build html pages for feeds.
    /// </summary>
    public class HtmlStyleProvider
    {
        /// <summary>
        /// Simple name of the assembly that holds this type, without version or culture, as the
        /// pack URI path needs it.
        /// </summary>
        private static readonly String ASSEMBLY_PATH = typeof(HtmlStyleProvider).Assembly.GetName().Name;

        private const String STYLING_FILE_NAME = "Style.css";

        private static readonly String IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;
        private const String PACK_NAME = "pack://application:,,,/";
        private const String COMPONENT_RESOURCE_PATH = ";component/resources/";

        private static Uri GetStyleFilePath()
        {
            return new Uri(IMAGE_PATH_PREFIX + STYLING_FILE_NAME, UriKind.Absolute);
        }

        /// <summary>
        /// Returns markup, not a bare stylesheet, so the caller inserts the string into the page as
        /// is. The order of the appended rules matters because of the cascade between the two
        /// blocks.
        /// </summary>
        public static String GetHtmlStyle()
        {
            StringBuilder buf = new StringBuilder();
            buf.Append("<style type=\"text/css\">"); //$NON-NLS-1$
            // Lets the page body scroll when the content exceeds the view.
            buf.Append("body { overflow: auto; }\n");
            buf.Append("."); //$NON-NLS-1$
            buf.Append("{ "); //$NON-NLS-1$
            buf.Append(" font-family: Tahoma; font-size: 8pt; "); //$NON-NLS-1$
            buf.Append("} "); //$NON-NLS-1$
            // Items, teasers and tables share Tahoma 8pt at normal weight, and tables collapse
            // cell borders so adjacent cells draw a single line.
            buf.Append("div.item { margin: 0px; padding-top: 2px; padding-bottom: 2px; "); //$NON-NLS-1$
            buf.Append(" font-family: Tahoma; font-size: 8pt; font-weight: normal; "); //$NON-NLS-1$
            buf.Append("} "); //$NON-NLS-1$
            buf.Append("div.teaser { "); //$NON-NLS-1$
            buf.Append(" font-family: Tahoma; font-size: 8pt; font-weight: normal; "); //$NON-NLS-1$
            buf.Append("} "); //$NON-NLS-1$
            buf.Append("table { "); //$NON-NLS-1$
            buf.Append(" font-family: Tahoma; font-size: 8pt; font-weight: normal; "); //$NON-NLS-1$
            buf.Append("border-collapse: collapse; "); //$NON-NLS-1$
            buf.Append("}"); //$NON-NLS-1$
            // td and th get 10px horizontal padding, and th is also aligned left instead of the
            // default centred header text.
            buf.Append("td { "); //$NON-NLS-1$
            buf.Append("padding-left: 10px; "); //$NON-NLS-1$
            buf.Append("padding-right: 10px; "); //$NON-NLS-1$
            buf.Append("}"); //$NON-NLS-1$
            buf.Append("th { "); //$NON-NLS-1$
            buf.Append("padding-left: 10px; "); //$NON-NLS-1$
            buf.Append("padding-right: 10px; "); //$NON-NLS-1$
            buf.Append("text-align: left; "); //$NON-NLS-1$
            buf.Append("}"); //$NON-NLS-1$
            // Tables with class changes get a light grey 1px frame, and their cells repeat the
            // border so every cell is outlined. The cells use 3px padding rather than the 10px set
            // for plain td and th, because the class selector is more specific.
            buf.Append("table.changes "); //$NON-NLS-1$
            buf.Append("{ "); //$NON-NLS-1$
            buf.Append("border: 1px solid rgb(200,200,200); "); //$NON-NLS-1$
            buf.Append("font-family: Tahoma; font-size: 8pt; font-weight: normal; "); //$NON-NLS-1$
            buf.Append("border-collapse: collapse; "); //$NON-NLS-1$
            buf.Append("margin-top: 3px;"); //$NON-NLS-1$
            buf.Append("}"); //$NON-NLS-1$
            buf.Append("table.changes "); //$NON-NLS-1$
            buf.Append("td "); //$NON-NLS-1$
            buf.Append("{ "); //$NON-NLS-1$
            buf.Append("border: 1px solid rgb(200,200,200); "); //$NON-NLS-1$
            buf.Append("vertical-align: top; "); //$NON-NLS-1$
            buf.Append("padding: 3px; "); //$NON-NLS-1$
            buf.Append("}"); //$NON-NLS-1$
            buf.Append("table.changes "); //$NON-NLS-1$
            buf.Append("th "); //$NON-NLS-1$
            buf.Append("{ "); //$NON-NLS-1$
            buf.Append("border: 1px solid rgb(200,200,200); "); //$NON-NLS-1$
            buf.Append("padding: 3px; "); //$NON-NLS-1$
            buf.Append("text-align: left; "); //$NON-NLS-1$
            buf.Append("}"); //$NON-NLS-1$
            // The link colours in this first block lose to the second block: a:visited is #0000FF
            // here but gray there, and the later gray wins at equal specificity.
            buf.Append("a:link { text-decoration: none; } "); //$NON-NLS-1$
            buf.Append("a:visited { color:#0000FF; text-decoration: none; } "); //$NON-NLS-1$
            buf.Append("a:hover { text-decoration: underline; } ");
            // Deleted text gets a pale red background and inserted text a pale green one; the
            // second block sets the same colours.
            buf.Append("del {\n"); //$NON-NLS-1$
            buf.Append("background-color: rgb(255,229,229);\n"); //$NON-NLS-1$
            buf.Append("}\n"); //$NON-NLS-1$
            buf.Append("ins {\n"); //$NON-NLS-1$
            buf.Append("background-color: rgb(229,242,229);\n"); //$NON-NLS-1$
            buf.Append("}\n"); //$NON-NLS-1$
            buf.Append("</style>"); //$NON-NLS-1$

            // Second style element. Its rules follow the first block and take precedence where
            // they target the same selectors with the same specificity.
            buf.Append("<style type=\"text/css\">\n"); //$NON-NLS-1$
            buf.Append("body { margin-top: 0; padding-top: 0; }\n"); //$NON-NLS-1$
            buf.Append("a { color: gray; text-decoration: none; }\n"); //$NON-NLS-1$
            buf.Append("a:hover { text-decoration: underline; }\n"); //$NON-NLS-1$
            buf.Append("a:link { color: gray; text-decoration: none; }\n"); //$NON-NLS-1$
            buf.Append("a:visited { color: gray; text-decoration: none; }\n"); //$NON-NLS-1$
            buf.Append("a:visited:hover { color: gray; text-decoration: underline; }\n"); //$NON-NLS-1$
            // Links inside div.showAll stay blue although all other links are gray. Each
            // pseudo-class variant is repeated with the div.showAll prefix, because
            // a:visited:hover (two pseudo-classes) would otherwise outrank div.showAll a (one
            // class) and turn a visited link gray on hover.
            buf.Append("div.showAll a { color: rgb(49, 106, 197); }"); //$NON-NLS-1$
            buf.Append("div.showAll a:hover { text-decoration: underline; }\n"); //$NON-NLS-1$
            buf.Append("div.showAll a:link { color: rgb(49, 106, 197); text-decoration: none; }\n"); //$NON-NLS-1$
            buf.Append("div.showAll a:visited { color: rgb(49, 106, 197); text-decoration: none; }\n"); //$NON-NLS-1$
            buf.Append("div.showAll a:visited:hover { color: rgb(49, 106, 197); text-decoration: underline; }\n"); //$NON-NLS-1$
            // Border colours for all table parts match the grey frame used for table.changes.
            buf.Append("table { border-color: rgb(200,200,200); }\n"); //$NON-NLS-1$
            buf.Append("td { border-color: rgb(200,200,200); }\n"); //$NON-NLS-1$
            buf.Append("th { border-color: rgb(200,200,200); }\n"); //$NON-NLS-1$
            buf.Append("tr { border-color: rgb(200,200,200); }\n"); //$NON-NLS-1$
            // Elements with class timelineBox get zero padding and margin, which overrides the
            // 10px cell padding set for plain td and th.
            buf.Append("table.timelineBox { padding: 0; margin: 0; }\n"); //$NON-NLS-1$
            buf.Append("td.timelineBox { padding: 0; margin: 0; }\n"); //$NON-NLS-1$
            buf.Append("th.timelineBox { padding: 0; margin: 0; }\n"); //$NON-NLS-1$
            buf.Append("tr.timelineBox { padding: 0; margin: 0; }\n"); //$NON-NLS-1$
            // Heading text: blue, 11pt bold and indented 5px, the largest text in this stylesheet;
            // the subtitle below uses the same blue at 8pt.
            buf.Append("div.timelineBox "); //$NON-NLS-1$
            buf.Append("{ "); //$NON-NLS-1$
            buf.Append("color: rgb(49, 106, 197); "); //$NON-NLS-1$
            buf.Append("padding-left: 5px; "); //$NON-NLS-1$
            buf.Append("padding-top: 2px; "); //$NON-NLS-1$
            buf.Append("padding-bottom: 3px; "); //$NON-NLS-1$
            buf.Append(" font-family: Tahoma; font-size: 11pt; font-weight: bold; "); //$NON-NLS-1$
            buf.Append("}\n"); //$NON-NLS-1$
            buf.Append("div.timelineBoxSubTitle "); //$NON-NLS-1$
            buf.Append("{ "); //$NON-NLS-1$
            buf.Append("color: rgb(49, 106, 197); "); //$NON-NLS-1$
            buf.Append("padding-top: 2px; "); //$NON-NLS-1$
            buf.Append("padding-bottom: 3px; "); //$NON-NLS-1$
            buf.Append(" font-family: Tahoma; font-size: 8pt; font-weight: normal; "); //$NON-NLS-1$
            buf.Append("}\n"); //$NON-NLS-1$
            // Two 1px-high full-width bars, a darker and a lighter blue, each indented 5px like
            // the heading text.
            buf.Append("div.timelineBoxSeparator1 "); //$NON-NLS-1$
            buf.Append("{ "); //$NON-NLS-1$
            buf.Append("margin-left: 5px; "); //$NON-NLS-1$
            buf.Append("width: 100%; "); //$NON-NLS-1$
            buf.Append("height: 1px; "); //$NON-NLS-1$
            buf.Append("background-color: rgb(161, 188, 236); "); //$NON-NLS-1$
            buf.Append("}\n"); //$NON-NLS-1$
            buf.Append("div.timelineBoxSeparator2 "); //$NON-NLS-1$
            buf.Append("{ "); //$NON-NLS-1$
            buf.Append("margin-left: 5px; "); //$NON-NLS-1$
            buf.Append("width: 100%; "); //$NON-NLS-1$
            buf.Append("height: 1px; "); //$NON-NLS-1$
            buf.Append("background-color: rgb(233, 243, 255); "); //$NON-NLS-1$
            buf.Append("}\n"); //$NON-NLS-1$
            // Item tables take 98% of the container width.
            buf.Append("table.item { width: 98%; }\n");
            buf.Append("div.header { "); //$NON-NLS-1$
            buf.Append("padding-top: 2px; "); //$NON-NLS-1$
            buf.Append("padding-bottom: 2px; "); //$NON-NLS-1$
            buf.Append("} "); //$NON-NLS-1$
            buf.Append("div.showAll { "); //$NON-NLS-1$
            buf.Append("padding-top: 2px; "); //$NON-NLS-1$
            buf.Append("padding-bottom: 2px; "); //$NON-NLS-1$
            buf.Append(" font-family: Tahoma; font-size: 8pt; font-weight: normal; "); //$NON-NLS-1$
            // The rule sets font-weight twice, and the later bold declaration wins, so showAll
            // text renders bold.
            buf.Append("font-weight:bold; "); //$NON-NLS-1$
            buf.Append(" }\n"); //$NON-NLS-1$
            // Content is indented 10px and padded 10px on every side.
            buf.Append("div.content { margin-left: 10px; padding: 10px; }\n"); //$NON-NLS-1$
            buf.Append("span.date { color: gray; }\n"); //$NON-NLS-1$
            // Right-aligned blue 8pt text with no padding or margin.
            buf.Append("div.filteredVsTotalBox "); //$NON-NLS-1$
            buf.Append("{ "); //$NON-NLS-1$
            buf.Append("text-align: right; "); //$NON-NLS-1$
            buf.Append("color: rgb(49, 106, 197); "); //$NON-NLS-1$
            buf.Append("padding: 0; margin: 0; "); //$NON-NLS-1$
            buf.Append(" font-family: Tahoma; font-size: 8pt; font-weight: normal; "); //$NON-NLS-1$
            buf.Append("}\n"); //$NON-NLS-1$
            buf.Append("del {\n"); //$NON-NLS-1$
            buf.Append("background-color: rgb(255,229,229);\n"); //$NON-NLS-1$
            buf.Append("}\n"); //$NON-NLS-1$
            buf.Append("ins {\n"); //$NON-NLS-1$
            buf.Append("background-color: rgb(229,242,229);\n"); //$NON-NLS-1$
            buf.Append("}\n"); //$NON-NLS-1$
            buf.Append("</style>\n"); //$NON-NLS-1$
            return buf.ToString();
        }
    }
}
