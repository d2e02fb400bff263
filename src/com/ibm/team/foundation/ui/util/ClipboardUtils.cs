using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace com.ibm.team.foundation.ui.util
{
    public static class ClipboardUtils
    {
        private static string PREHEADER1_FOR_HTML_FORMAT = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\"> <HTML><HEAD><TITLE>";
        private static string PREHEADER2_FOR_HTML_FORMAT = "</TITLE></HEAD><BODY><!--StartFragment-->";
        private static string POSTHEADER_FOR_HTML_FORMAT = "<!--EndFragment--></BODY></HTML>";
        private const string HTML_HEADER = "Version:1.0\r\nStartHTML:{0:D10}\r\nEndHTML:{1:D10}\r\nStartFragment:{2:D10}\r\nEndFragment:{3:D10}\r\nStartSelection:{4:D10}\r\nEndSelection:{5:D10}\r\n";
        private const string HTML_START_FRAGMENT_COMMENT = "<!--StartFragment-->";
        private const string HTML_END_FRAGMENT_COMMENT = "<!--EndFragment-->";
        private const string TEXT_TO_REPLACE = "0000000000";
        private const string REGXSTRING = "{0:D10}";
        private const int NO_OF_REPLACEMENTTEXT_OCCURRENCES = 6;

        /// <summary>
        /// Copy the urlString text to an clipboard with the copy text
        /// </summary>
        public static void CopyUrlToClipboard(string copyString)
        {           
            try
            {
                // Null or empty input leaves the clipboard untouched.
                if (!String.IsNullOrEmpty(copyString))
                {
                    // The clipboard is cleared before the new data is set. If setting then fails,
                    // the exception is traced and the clipboard stays empty.
                    Clipboard.Clear();
                    // The text is URL-path-encoded before it is placed on the clipboard. The true
                    // argument keeps the data on the clipboard after the application exits.
                    Clipboard.SetDataObject(System.Web.HttpUtility.UrlPathEncode(copyString), true);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
            }
        }

        /// <summary>
        /// Copy the Text String to an clipboard.
        /// </summary>
        /// <param name="copyString"></param>
        public static void CopyToClipboardAsText(string copyString)
        {
            DataObject dataObj = new DataObject();
            try
            {
                // Any clipboard failure is traced as a warning and never rethrown to the caller.
                Clipboard.Clear();
                dataObj.SetData(DataFormats.Text, copyString);

                Clipboard.SetDataObject(dataObj, true);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
            }
        }

        /// <summary>
        /// Method converts the given string and URL converted into Plain Text, Rich Text Format 
        /// [which has a header and the string with url] and Html format.
        /// The converted strings are then set to clipboard.
        /// </summary>
        /// <param name="stringForTextFormat"></param>
        /// <param name="htmlUrlList"></param>
        public static void CopyToClipboard(string stringForTextFormat, Dictionary<string, Uri> htmlUrlList)
        {
            // A single DataObject carries plain text, HTML and RTF together, so the paste target
            // can pick the richest format it accepts.
            DataObject dataObj = new DataObject();
            try
            {
                Clipboard.Clear();

                // Copy regular text
                if (!String.IsNullOrEmpty(stringForTextFormat))
                {
                    // Plain text is added only when non-empty. The HTML and RTF formats can still
                    // be set without it.
                    dataObj.SetData(DataFormats.Text, stringForTextFormat);
                }

                // Copy HTML/RichText
                if ((htmlUrlList != null) && (htmlUrlList.Count > 0))
                {
                    string htmlText = GetHtmlFormatString(htmlUrlList);

                    if (!string.IsNullOrEmpty(htmlText))
                        dataObj.SetData(DataFormats.Html, htmlText);

                    string rtfText = GetRtfFormatString(htmlUrlList);
                    if (!string.IsNullOrEmpty(rtfText))
                        dataObj.SetData(DataFormats.Rtf, rtfText);
                }

                // The object is set even when no formats were added. In that case the clipboard is
                // left cleared.
                Clipboard.SetDataObject(dataObj, true);
            }
            catch (Exception argsEx)
            {
                RTCTrace.Msg(TraceLevel.Warning, argsEx);
            }
        }

        /// <summary>
        /// Method to convert the given string and URL converted into Html format
        /// Html Header common to all html format copy/paste
        /// Version:1.0
        /// StartHTML:0000000216
        /// EndHTML:0000001776
        ///////////StartHTML/////////
        ///             &lt;!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN"&gt;
        ///             &lt;HTML&gt;
        ///                 &lt;HEAD&gt;
        ///                     &lt;TITLE&gt; fragment_title &lt;/TITLE&gt;
        ///                 &lt;/HEAD&gt;
        ///                 &lt;BODY&gt;
        ///                     &lt;!--StartFragment--&gt;
        ///                         Bug15 BugDesc 1763 Resolution Fixed Requested 22/12/09
        //////////////StartFragment/////////
        ///                         
        //////////////EndFragment/////////
        ///                     &lt;!--EndFragment--&gt;
        ///                 &lt;/BODY&gt;
        ///             &lt;/HTML&gt;
        ///////////EndHTML///////
        /// </summary>
        /// <param name="copyString"></param>
        /// <param name="copyURL"></param>
        /// <returns></returns>
        public static string StringToHtmlObjectConverter(string copyString, string copyURL)
        {
            try
            {
                // Returns null when either the caption or the URL is missing or empty. Other
                // failures are traced and also return null.
                if (string.IsNullOrEmpty(copyString) || string.IsNullOrEmpty(copyURL))
                    return null;

                // charcters before start header and end fragment(66 = 20* 3 + 6) in the html[HTML_HEADER].
                // This fileds are formated into 10 characters[i.e. '{0:D10}' = 7 + 3 extra]
                StringBuilder htmlFormatString = new StringBuilder();
                // The header template holds six "{0:D10}" placeholders of 7 characters each, and
                // each one is replaced by a 10-digit number. The formatted header is therefore 18
                // characters longer than the template: 139 + 6 * 3 = 157. Every offset below is
                // counted from that point.
                int totalCharsForTheFormat = HTML_HEADER.Length + (NO_OF_REPLACEMENTTEXT_OCCURRENCES * (TEXT_TO_REPLACE.Length - REGXSTRING.Length));
                htmlFormatString.Append(PREHEADER1_FOR_HTML_FORMAT);
                htmlFormatString.Append(PREHEADER2_FOR_HTML_FORMAT);

                htmlFormatString.Append(addTagForHTML(copyString, copyURL));
                htmlFormatString.Append(POSTHEADER_FOR_HTML_FORMAT);
                // The HTML body starts right after the formatted header, so StartHTML is the
                // header length itself.
                int startHTMLIndex = totalCharsForTheFormat;
                int endHTMLIndex = totalCharsForTheFormat + Encoding.UTF8.GetByteCount(htmlFormatString.ToString());
                int startFragmentIndex = htmlFormatString.ToString().IndexOf(HTML_START_FRAGMENT_COMMENT, 0);
                // StartFragment points just past the "<!--StartFragment-->" marker. If the marker
                // is missing, it falls back to the start of the HTML.
                startFragmentIndex = startFragmentIndex >= 0 ? totalCharsForTheFormat + Encoding.UTF8.GetByteCount(htmlFormatString.ToString().Substring(0, startFragmentIndex)) + HTML_START_FRAGMENT_COMMENT.Length : totalCharsForTheFormat;
                int endFragmentIndex = htmlFormatString.ToString().IndexOf(HTML_END_FRAGMENT_COMMENT, 0);
                // EndFragment points at the start of the "<!--EndFragment-->" marker. If the
                // marker is missing, it falls back to EndHTML.
                endFragmentIndex = endFragmentIndex >= 0 ? totalCharsForTheFormat + Encoding.UTF8.GetByteCount(htmlFormatString.ToString().Substring(0, endFragmentIndex)) : endHTMLIndex;

                StringBuilder htmlSettingString = new StringBuilder();
                // The selection bounds are written equal to the fragment bounds. Every number is
                // zero-padded to exactly 10 digits, which keeps the header length fixed at the
                // value computed above.
                htmlSettingString.AppendFormat(HTML_HEADER, startHTMLIndex, endHTMLIndex, startFragmentIndex,
                    endFragmentIndex, startFragmentIndex, endFragmentIndex);
                htmlSettingString.Append(htmlFormatString.ToString());

                return htmlSettingString.ToString();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
            }
            return null;
        }

        /// <summary>
        /// Method to convert the given string and URL converted into Rich Text Format
        /// </summary>
        /// <param name="copyString"></param>
        /// <param name="copyURL"></param>
        /// <returns></returns>
        public static string StringToRtfObjectConverter(string copyString, string copyURL)
        {
            try
            {
                // Returns null when either input is missing or empty, or when RTF conversion
                // throws.
                if (string.IsNullOrEmpty(copyString) || string.IsNullOrEmpty(copyURL))
                    return null;

                // Create RichTextBox 
                RichTextBox rtb = new RichTextBox();
                // Create flow document
                FlowDocument fd = new FlowDocument();
                // Create Paragraph
                Paragraph myParagraph = new Paragraph();

                Hyperlink link = new Hyperlink(new Run(copyString));
                // A URL that is not a well-formed absolute URI is still shown as the link text,
                // but it gets no navigation target.
                if (Uri.IsWellFormedUriString(copyURL, UriKind.Absolute))
                    link.NavigateUri = new System.Uri(copyURL);

                // Add URL link to paragraph
                myParagraph.Inlines.Add(link);

                // Add paragraph to FlowDocument
                fd.Blocks.Add(myParagraph);

                // Set FlowDocument of RichTextBox
                rtb.Document = fd;

                // Take the string into memory
                using (MemoryStream mem = new System.IO.MemoryStream())
                {
                    // Take the fromat and content range as string range
                    TextRange range = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);

                    // Get the streaming object with rich text format type 
                    range.Save(mem, DataFormats.Rtf);

                    // Resent the streem pointer of memory to start
                    mem.Seek(0, System.IO.SeekOrigin.Begin);
                    using (StreamReader streamReader = new StreamReader(mem))
                    {
                        // Return the formatted string encoded to operative system supportive codepage
                        return streamReader.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
            }
            return null;
        }

        /// <summary>
        /// Do 'CopyUrlToClipboard' for only one url
        /// </summary>
        /// <param name="copyString"></param>
        /// <param name="copyURL"></param>
        /// <returns></returns>
        private static string addTagForHTML(string copyString, string copyURL)
        {
            // Returns null for a missing caption or URL. Appending null to a StringBuilder adds
            // nothing, so such an entry is skipped.
            if (string.IsNullOrEmpty(copyString) || string.IsNullOrEmpty(copyURL))
                return null;

            StringBuilder bf = new StringBuilder();
            // Mentions that hyperlink is to be created
            bf.Append("<a ");
            // Sets the URL for the link
            bf.Append("href=\"");
            // The URL and caption are inserted as given, without HTML escaping.
            bf.Append(copyURL);
            bf.Append("\"  class=\"link\">");

            //Sets the caption for the successfully created URL
            bf.Append(copyString);
            // Mentions that URL creation completed
            bf.Append("</a>");
            return bf.ToString();
        }

        private static string formatString(int x)
        {
            // Right-aligns the number in a field of 8 characters.
            return String.Format("{0,8}", x);
        }

        /// <summary>
        /// The String with %SOME_TEXT% & url will be copied to clipboard using following format
        /// Version:1.0
        /// StartHTML:0000000216
        /// EndHTML:0000001776
        /// "</TITLE></HEAD><BODY><!--StartFragment-->"> 
        /// &lt; a href="" class="link"&gt;%STR%-&lt;/a&gt;
        /// &lt; a href="" class="link"&gt;%STR%-&lt;/a&gt;
        /// -->
        /// </summary>
        /// <param name="htmlUrlList"></param>
        /// <returns></returns>
        private static string GetHtmlFormatString(Dictionary<string, Uri> htmlUrlList)
        {
            // An empty dictionary yields null. An exception during building yields an empty
            // string. The caller treats both as "no HTML format".
            if (htmlUrlList.Count == 0)
                return null;

            try
            {
                Dictionary<string, Uri>.KeyCollection captions = htmlUrlList.Keys;
                StringBuilder htmlFormatString = new StringBuilder();
                // This uses the same 157-character header offset that StringToHtmlObjectConverter
                // computes.
                int totalCharsForTheFormat = HTML_HEADER.Length + (NO_OF_REPLACEMENTTEXT_OCCURRENCES * (TEXT_TO_REPLACE.Length - REGXSTRING.Length));
                htmlFormatString.Append(PREHEADER1_FOR_HTML_FORMAT);
                htmlFormatString.Append(PREHEADER2_FOR_HTML_FORMAT);

                foreach (string str in captions)
                {
                    if (htmlUrlList.ContainsKey(str))
                    {
                        // All links are concatenated with no separator, in the dictionary's
                        // enumeration order.
                        htmlFormatString.Append(addTagForHTML(str, htmlUrlList[str].ToString()));
                    }
                }

                htmlFormatString.Append(POSTHEADER_FOR_HTML_FORMAT);
                int startHTMLIndex = totalCharsForTheFormat;
                int endHTMLIndex = totalCharsForTheFormat + Encoding.UTF8.GetByteCount(htmlFormatString.ToString());
                int startFragmentIndex = htmlFormatString.ToString().IndexOf(HTML_START_FRAGMENT_COMMENT, 0);
                startFragmentIndex = startFragmentIndex >= 0 ? totalCharsForTheFormat + Encoding.UTF8.GetByteCount(htmlFormatString.ToString().Substring(0, startFragmentIndex)) + HTML_START_FRAGMENT_COMMENT.Length : totalCharsForTheFormat;
                int endFragmentIndex = htmlFormatString.ToString().IndexOf(HTML_END_FRAGMENT_COMMENT, 0);
                endFragmentIndex = endFragmentIndex >= 0 ? totalCharsForTheFormat + Encoding.UTF8.GetByteCount(htmlFormatString.ToString().Substring(0, endFragmentIndex)) : endHTMLIndex;
                StringBuilder htmlSettingString = new StringBuilder();
                // The layout matches StringToHtmlObjectConverter: the selection equals the
                // fragment, and every number is padded to 10 digits.
                htmlSettingString.AppendFormat(HTML_HEADER, startHTMLIndex, endHTMLIndex, startFragmentIndex, endFragmentIndex, startFragmentIndex, endFragmentIndex);
                htmlSettingString.Append(htmlFormatString.ToString());
                return htmlSettingString.ToString();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error copying in HTML Format to clipboard" + e.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Converts dictionary items to hyperlink in RTF format
        /// </summary>
        /// <param name="htmlUrlList">input Dictionary object with Url string as
        /// key and navigate Uri as value</param>
        /// <returns>Converted URL string in RTF format</returns>
        private static string GetRtfFormatString(Dictionary<string, Uri> htmlUrlList)
        {
            // Returns null for an empty dictionary and an empty string on failure. The caller
            // skips the RTF format in both cases.
            if (htmlUrlList.Count == 0)
                return null;

            try
            {
                Dictionary<string, Uri>.KeyCollection htmlKeys = htmlUrlList.Keys;
                RichTextBox rtb = new RichTextBox();
                FlowDocument fd = new FlowDocument();
                Paragraph myParagraph = new Paragraph();
                List<string> keyList = new List<string>();
                // Keys are copied to a list so an index is available to tell whether the current
                // link is the last one.
                keyList.AddRange(htmlKeys);

                for (int i = 0; i < keyList.Count; i++)
                {
                    string currText = keyList[i];
                    if (htmlUrlList.ContainsKey(currText))
                    {
                        Hyperlink link = new Hyperlink(new Run(currText));
                        link.NavigateUri = htmlUrlList[currText];
                        myParagraph.Inlines.Add(link);

                        // Add space between two links except for last one
                        if (i < htmlKeys.Count - 1)
                            myParagraph.Inlines.Add(new Run(" "));
                    }
                }

                fd.Blocks.Add(myParagraph);
                rtb.Document = fd;

                // Take the string into memory
                using (MemoryStream mem = new System.IO.MemoryStream())
                {
                    // Take the fromat and content range as string range
                    TextRange range = new TextRange(rtb.Document.Blocks.FirstBlock.ContentStart, rtb.Document.Blocks.LastBlock.ContentEnd);

                    // Get the streaming object with rich text format type 
                    range.Save(mem, DataFormats.Rtf);

                    // Resent the streem pointer of memory to start
                    mem.Seek(0, System.IO.SeekOrigin.Begin);
                    using (StreamReader streamReader = new StreamReader(mem))
                    {
                        // Return the formatted string encoded to operative system supportive codepage
                        return streamReader.ReadToEnd();
                    }
                }

            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error copying in RTF Format to clipboard" + e.Message);
            }
            return string.Empty;
        }
    }
}
