/*
 * Turns AML markup into a XAML Section string for a WPF FlowDocument, and separately splits a
 * one-element description string into its element name and attributes. ConvertAml2Xaml runs a
 * fixed series of plain string replacements: first it turns link elements into Hyperlink elements
 * through TryReplaceLinks and GetHyperlink, then it renames paragraph, mono, em, item and list
 * tags to their FlowDocument counterparts. No XML parser takes part in the conversion, so tags
 * must appear in exactly the spellings the replacements look for. Both public methods log errors
 * as warnings and report failure with false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.teamadvisor.util
{
    public static class Aml2FlowDoc
    {
        #region AML tags
        private const string DESCRIPTION_TAG = "description";
        private const string PARAGRAPH_TAG = "paragraph";
        private const string EM_TAG = "em";
        private const string MONO_TAG = "mono";
        private const string LIST_TAG = "list";
        private const string ITEM_TAG = "item";
        #endregion AML Tags

        #region FlowDocument tags
        /// <summary>
        /// Wraps the converted text: xml:space="preserve" keeps its whitespace, and the WPF
        /// presentation namespace lets the result load as a XAML Section.
        /// </summary>
        private const string FD_PREFIX = "<Section xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
        private const string FD_END_SECTION_TAG = "</Section>";

        private const string FD_PARAGRAPH_TAG = "Paragraph";
        private const string FD_LIST_TAG = "List";
        private const string FD_ITEM_TAG = "ListItem";
        private const string MARKER_STYLE = "MarkerStyle";
        private const string MARKER_STYLE_VALUE = "Disc";

        private const string FD_RUN_TAG = "Run";
        private const string FONT_STYLE = "FontStyle";
        private const string FONT_STYLE_VALUE = "italic";
        private const string HYPERLINK = "Hyperlink";
        private const string NAVIGATEURI = "NavigateUri";
        #endregion FlowDocument Tags

        public static bool ParseDescriptionString(String xmlString, out String keyName, out IDictionary<String, String> valueMap)
        {
            // The out values are assigned first so every return path, the catch included, leaves
            // them set; for null or empty input they stay null and empty.
            valueMap = new Dictionary<String, String>();
            keyName = null;

            try
            {
                if (!String.IsNullOrEmpty(xmlString))
                {
                    XmlDocument tempDoc = new XmlDocument();
                    tempDoc.InnerXml = xmlString;
                    // Only the document's first node is read: its name becomes keyName and its
                    // attributes fill the map, so <workitem id="5" title="x"/> gives keyName
                    // "workitem" with id "5" and title "x".
                    XmlNode descriptionNode = tempDoc.FirstChild;

                    // A node without an attribute collection, such as a text node, falls through
                    // to a false return; an element with no attributes still returns true with an
                    // empty map.
                    if (descriptionNode != null && descriptionNode.Attributes != null)
                    {
                        keyName = descriptionNode.Name;
                        foreach (XmlNode attribute in descriptionNode.Attributes)
                        {
                            if (attribute != null)
                            {
                                String name = attribute.Name;
                                String value = attribute.Value;

                                if (!valueMap.ContainsKey(name))
                                {
                                    valueMap[name] = value;
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error parsing description string " + e);
            }

            return false;
        }


        public static String ConvertAml2Xaml(String amlString)
        {
            try
            {
                if (!String.IsNullOrEmpty(amlString))
                {
                    String requiredOpenTag = String.Format("<{0}>", PARAGRAPH_TAG);
                    String requiredEndTag = String.Format("</{0}>", PARAGRAPH_TAG);
                    // Only the start is checked, so a string that already begins with <paragraph>
                    // is not wrapped again.
                    if (!amlString.StartsWith(requiredOpenTag))
                    {
                        // Ensure the description value is wrapped by the required Paragraph tags.
                        amlString = String.Format("{0}{1}{2}", requiredOpenTag, amlString, requiredEndTag);
                    }

                    //////////////////////////////////////////////
                    #region FD doc formaters

                    //////////////////////////////////////////////
                    #region Replace links
                    for (int linkIndex = 0; linkIndex < AML_LINKS.Length; linkIndex++)
                    {
                        String replacedString;
                        // Each pass replaces the first link of the current type; on success the
                        // index steps back so the same type is tried again, and the loop moves on
                        // only once TryReplaceLinks replaces nothing more for that type.
                        bool replaceMade = TryReplaceLinks(amlString, AML_LINKS[linkIndex].OpenLink, AML_LINKS[linkIndex].CloseLink, AML_LINKS[linkIndex].ParmTag, out replacedString);
                        if (replaceMade)
                        {
                            // go again, in case there are more tags of this
                            amlString = replacedString;
                            --linkIndex;
                        }
                    }
                    #endregion

                    //////////////////////////////////////////////
                    #region Replace Paragraph tag
                    amlString = ReplaceTag(amlString, PARAGRAPH_TAG, FD_PARAGRAPH_TAG);
                    #endregion

                    //////////////////////////////////////////////
                    #region Replace Monospace tag
                    amlString = amlString.Replace(String.Format("<{0}>", MONO_TAG), "<Span FontFamily=\"Global Monospace\">");
                    // Only the bare <mono> form with no attributes is matched; it becomes a Span
                    // in the monospace font family.
                    amlString = amlString.Replace(String.Format("</{0}>", MONO_TAG), "</Span>");
                    #endregion

                    //////////////////////////////////////////////
                    #region Replace Em tag with Run tags
                    amlString = amlString.Replace(String.Format("<{0}>", EM_TAG), String.Format("<{0} {1}=\"{2}\">", FD_RUN_TAG, FONT_STYLE, FONT_STYLE_VALUE));
                    // Emphasis becomes an italic Run, so <em>x</em> turns into <Run
                    // FontStyle="italic">x</Run>.
                    amlString = amlString.Replace(String.Format("</{0}>", EM_TAG), String.Format("</{0}>", FD_RUN_TAG));
                    #endregion

                    //////////////////////////////////////////////
                    #region Replace list tags
                    amlString = ReplaceTag(amlString, ITEM_TAG, FD_ITEM_TAG);

                    // Need to wrap the contents of the item tag with a Paragraph tag
                    amlString = amlString.Replace(String.Format("<{0}>", FD_ITEM_TAG), String.Format("<{0}><{1}>", FD_ITEM_TAG, FD_PARAGRAPH_TAG));
                    // This step matches the FlowDocument ListItem tags, so it must come after the
                    // item rename; <item>a</item> ends up as
                    // <ListItem><Paragraph>a</Paragraph></ListItem>.
                    amlString = amlString.Replace(String.Format("</{0}>", FD_ITEM_TAG), String.Format("</{0}></{1}>", FD_PARAGRAPH_TAG, FD_ITEM_TAG));

                    // The opening list tag is matched only when a space follows the name, that is,
                    // when it carries attributes.
                    amlString = amlString.Replace(String.Format("<{0} ", LIST_TAG), String.Format("<{0} ", FD_LIST_TAG));
                    amlString = amlString.Replace(String.Format("</{0}>", LIST_TAG), String.Format("</{0}>", FD_LIST_TAG));
                    // Any type="bullets" text anywhere in the string, not only inside a list tag,
                    // becomes MarkerStyle="Disc".
                    amlString = amlString.Replace("type=\"bullets\"", String.Format("{0}=\"{1}\"", MARKER_STYLE, MARKER_STYLE_VALUE));
                    #endregion

                    #endregion

                    // Example: "Hello <em>x</em>" is first wrapped in paragraph tags and comes
                    // back as <Section xml:space="preserve" ...><Paragraph>Hello <Run
                    // FontStyle="italic">x</Run></Paragraph></Section>.
                    return String.Format("{0}{1}{2}", FD_PREFIX, amlString, FD_END_SECTION_TAG);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error parsing description string " + e);
            }
            // Reached for null or empty input and after a logged exception, so callers must handle
            // a null result.
            return null;
        }

        /// <summary>
        /// Renames only the exact bare forms &lt;tag&gt; and &lt;/tag&gt;; an opening tag that
        /// carries attributes is not matched.
        /// </summary>
        private static string ReplaceTag(string amlString, string htmlTag, string xamlTag)
        {
            amlString = amlString.Replace(String.Format("<{0}>", htmlTag), String.Format("<{0}>", xamlTag));
            amlString = amlString.Replace(String.Format("</{0}>", htmlTag), String.Format("</{0}>", xamlTag));

            return amlString;
        }

        /// <summary>
        /// Used by GetHyperlink to escape double quotes in a link's attributes, which end up inside
        /// the double-quoted NavigateUri value.
        /// </summary>
        private static string QUOTE = "&quot;";
        /// <summary>
        /// Each entry gives the link element's name without its angle bracket, its full closing
        /// tag, and the parameter tag that GetHyperlink puts at the front of the NavigateUri value;
        /// ConvertAml2Xaml works through them in this order.
        /// </summary>
        private static AmlLinkData[] AML_LINKS = new AmlLinkData[] {
            new AmlLinkData("changeset-link",       "</changeset-link>",        AmlConstants.CHANGESET_PARM_TAG),
            new AmlLinkData("component-link",       "</component-link>",        AmlConstants.COMPONENT_PARM_TAG),
            new AmlLinkData("workspace-link",       "</workspace-link>",        AmlConstants.WORKSPACE_PARM_TAG),
            new AmlLinkData("process-area-link",    "</process-area-link>",     AmlConstants.PROCESS_AREA_PARM_TAG),
            new AmlLinkData("workitem-link",        "</workitem-link>",         AmlConstants.WORKITEM_PARM_TAG),
            new AmlLinkData("versionable-link",     "</versionable-link>",      AmlConstants.VERSIONABLE_PARM_TAG)
        };

        private class AmlLinkData
        {
            public string OpenLink { get; private set; }
            public string CloseLink { get; private set; }
            public string ParmTag { get; private set; }

            public AmlLinkData(string openLink, string closeLink, string parmTag)
            {
                this.OpenLink = openLink;
                this.CloseLink = closeLink;
                this.ParmTag = parmTag;
            }
        }

        /// <summary>
        /// openLink has no '&lt;', so the match starts just after the bracket, which stays in the
        /// text and later opens the Hyperlink tag. The close must follow the open, and at least one
        /// character must follow the close; when ConvertAml2Xaml wraps the text, its closing
        /// paragraph tag supplies that character.
        /// </summary>
        static private bool TryReplaceLinks(string amlString, string openLink, string endLink, string parmsTag, out string replacedString)
        {
            replacedString = amlString;

            int openIndex = amlString.IndexOf(openLink);
            int endIndex = amlString.IndexOf(endLink);
            if (openIndex != -1 && endIndex != -1 && endIndex > openIndex && endIndex + endLink.Length < amlString.Length) 
            {
                string linkString = amlString.Substring(openIndex, endIndex + endLink.Length - openIndex);
                // String.Replace swaps every identical copy of the matched link text in one go,
                // not just the first.
                replacedString = amlString.Replace(linkString, GetHyperlink(linkString, openLink, endLink, parmsTag));
                return true;
            }

            return false;
        }

        static private string GetHyperlink(string linkString, string openLink, string endLink, string parmsTag)
        {
            // The first '>' ends the opening tag, and the text from the end of the element name up
            // to it holds the attributes: workitem-link id="5">Task</workitem-link> becomes
            // Hyperlink NavigateUri="..."> Task</Hyperlink>, where the NavigateUri value is
            // parmsTag, a space, then id=&quot;5&quot;.
            int endOfTagIndex = linkString.IndexOf('>');
            string oldTag = linkString.Substring(0, endOfTagIndex);
            string attributesString = linkString.Substring(openLink.Length, endOfTagIndex - openLink.Length);

            // Quotes inside the attribute value must be escaped for XAML.
            attributesString = attributesString.Replace("\"", Aml2FlowDoc.QUOTE).Trim();
            attributesString = String.Format("{0} {1}", parmsTag, attributesString);

            linkString = linkString.Replace(oldTag, String.Format("{0} {1}=\"{2}\"", HYPERLINK, NAVIGATEURI, attributesString));
            linkString = linkString.Replace(endLink, String.Format("</{0}>", HYPERLINK));

            return linkString;
        }
    }
}
