/*
 * Turns a resource's compact-rendering data into a RichHoverData holding a title, an icon URL,
 * preview document URLs and preview sizes in pixels. The data is either a JSON object keyed by
 * href or an XML document. For JSON, GetPreviewJSON finds the entry for a link by trying the raw
 * href, then the href rewritten to the repository's public URI, then URL-decoded forms of both;
 * GetKey lets a key that is a prefix of the href match. AuthRequired reads the same entry to
 * report an OAuth demand and its token. For XML, each field is read by trying an OSLC-style XPath
 * and then a compact-rendering XPath, and size strings in em, ex or px are converted to pixels.
 * Every member is static and no state is kept between calls.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using System.Windows;
using System.IO;
using System.Web;

using com.ibm.team.foundation.json;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.richhover
{
    /// <summary>
    /// Helper class to get provider browsing URL from JSON response for link resource
    /// </summary>
    internal class ResourcePreviewParser
    {
        /// <summary>
        /// CalculatePixelValue and parseSizeInToPx call ToString on these members to get the unit
        /// suffixes "px" and "em" that they match and strip.
        /// </summary>
        public enum SizeUnit { px, em };
        /// <summary>
        /// Keys read from a JSON preview entry: COMPACT_RENDERING names the nested object of the
        /// flat compact-rendering layout, and the others name its fields or the OAuth flag and
        /// token.
        /// </summary>
        private static String COMPACT_RENDERING = "compactRendering"; //$NON-NLS-1$
        private static String TITLE = "title"; //$NON-NLS-1$
        private static String ABBREVIATION = "abbreviation"; //$NON-NLS-1$
        private static String SHORTTITLE = "shortTitle"; //$NON-NLS-1$
        private static String ICON = "icon"; //$NON-NLS-1$
        private static String SMALL_PREVIEW = "smallPreview"; //$NON-NLS-1$
        private static String SMALL_WIDTH = "smallWidth"; //$NON-NLS-1$
        private static String SMALL_HEIGHT = "smallHeight"; //$NON-NLS-1$
        private static String LARGE_PREVIEW = "largePreview"; //$NON-NLS-1$
        private static String LARGE_WIDTH = "largeWidth"; //$NON-NLS-1$
        private static String LARGE_HEIGHT = "largeHeight"; //$NON-NLS-1$
        private static String OAUTH_ERROR = "oauthRequired"; //$NON-NLS-1$
        private static String TOKEN = "token"; //$NON-NLS-1$

        /// <summary>
        /// Keys of the OSLC-style JSON layout, where oslcCompact holds the fields and each preview
        /// is a nested object with document, hintWidth and hintHeight entries.
        /// </summary>
        private static String OSLC_COMPACT = "oslcCompact";
        private static String DOCUMENT = "document";
        private static String HINT_WIDTH = "hintWidth";
        private static String HINT_HEIGHT = "hintHeight";
        private static String INITIAL_HEIGHT = "initialHeight";

        /// <summary>
        /// ParseResponseXML rejects any response text that does not contain this namespace string,
        /// and GetNamespaceManager binds it to the dc prefix.
        /// </summary>
        private const string TERMS_NS = "http://purl.org/dc/terms/";
        /// <summary>
        /// Each OSLC_ path is paired with a CR_ path below. GetValue tries the OSLC path first and
        /// falls back to the CR path, so a document in either layout fills the same fields.
        /// </summary>
        private const string OSLC_TITLE_URI = "/rdf:RDF/oslc:Compact/dc:title";
        private const string OSLC_ICON_URI = "/rdf:RDF/oslc:Compact/oslc:icon/@rdf:resource";
        private const string OSLC_SMALL_PREVIEW_URI = "/rdf:RDF/oslc:Compact/oslc:smallPreview/oslc:Preview/oslc:document/@rdf:resource";
        private const string OSLC_SMALL_WIDTH_URI = "/rdf:RDF/oslc:Compact/oslc:smallPreview/oslc:Preview/oslc:hintWidth";
        private const string OSLC_SMALL_HEIGHT_URI = "/rdf:RDF/oslc:Compact/oslc:smallPreview/oslc:Preview/oslc:hintHeight";
        private const string OSLC_LARGE_PREVIEW_URI = "/rdf:RDF/oslc:Compact/oslc:largePreview/oslc:Preview/oslc:document/@rdf:resource";
        private const string OSLC_LARGE_WIDTH_URI = "/rdf:RDF/oslc:Compact/oslc:largePreview/oslc:Preview/oslc:hintWidth";
        private const string OSLC_LARGE_HEIGHT_URI = "/rdf:RDF/oslc:Compact/oslc:largePreview/oslc:Preview/oslc:hintHeight";

        /// <summary>
        /// The compact-rendering paths read preview URLs and sizes as attributes of a single
        /// element, such as jp:preferred_width, not as child elements.
        /// </summary>
        private const string CR_TITLE_URI = "/jp:CompactRendering/dc:title";
        private const string CR_ICON_URI = "/jp:CompactRendering/jp:icon/@rdf:resource";
        private const string CR_SMALL_PREVIEW_URI = "/jp:CompactRendering/jp:smallPreview/@rdf:resource";
        private const string CR_SMALL_WIDTH_URI = "/jp:CompactRendering/jp:smallPreview/@jp:preferred_width";
        private const string CR_SMALL_HEIGHT_URI = "/jp:CompactRendering/jp:smallPreview/@jp:preferred_height";
        private const string CR_LARGE_PREVIEW_URI = "/jp:CompactRendering/jp:largePreview/@rdf:resource";
        private const string CR_LARGE_WIDTH_URI = "/jp:CompactRendering/jp:largePreview/@jp:preferred_width";
        private const string CR_LARGE_HEIGHT_URI = "/jp:CompactRendering/jp:largePreview/@jp:preferred_height";

        /// <summary>
        /// Returns false with a null token when the text is null or empty or does not parse to a
        /// JSON object; otherwise the JSONObject overload decides.
        /// </summary>
        public static bool AuthRequired(string compactRenderingJson, string linkUrl, out string token)
        {
            token = null;

            JSONObject response = null;
            if (!String.IsNullOrEmpty(compactRenderingJson))
            {
                response = JSONObject.ParseAny(new StringReader(compactRenderingJson)) as JSONObject;
            }
            if (response == null)
            {
                return false;
            }
            return AuthRequired(response, linkUrl, out token);
        }

        /// <summary>
        /// Returns true only when the link's entry has an oauthRequired value whose string form is
        /// exactly "True"; the comparison is case-sensitive, so "true" does not match. The token is
        /// read whenever the key exists, even if the flag is false, and is null when the stored
        /// value is not a string.
        /// </summary>
        public static bool AuthRequired(JSONObject compactRenderingJson, string linkUrl, out string token)
        {
            token = null;
            JSONObject preview = GetPreviewJSON(compactRenderingJson, linkUrl);
            if (preview == null)
            {
                return false;
            }

            bool oauthRequired = false;
            if (preview.Contains(OAUTH_ERROR))
            {
                object value = preview.Get(OAUTH_ERROR);
                oauthRequired = value != null && value.ToString().Equals(Boolean.TrueString);
                token = preview.Get(TOKEN) as string;
            }
            return oauthRequired;
        }

        /// <summary>
        /// Parses the hover JSON into RichHoverData object. Used to display richtext hover when no provider is returned
        /// </summary>
        /// <param name="compactRenderingJson">Compact rendering JSOn of format { compactRendering: { <href>: <CompactRendering>} } where CompactRendering can be of type Open service Compact or RTC compact rendering</param>
        /// <param name="linkUrl">HRef in compactRenderingJson for current hover that will be returned</param>
        /// <returns></returns>
        public static RichHoverData ParseCompactRenderingJson(JSONObject compactRenderingJson, string linkUrl)
        {
            JSONObject preview = GetPreviewJSON(compactRenderingJson, linkUrl);
            if (preview == null)
            {
                return null;
            }

            // The flat compact-rendering layout is the default. An entry with an oslcCompact key
            // is treated as OSLC even if it also has a compactRendering key.
            string type = COMPACT_RENDERING;
            bool isOslcPreview = false;
            if (preview.Contains(OSLC_COMPACT))
            {
                type = OSLC_COMPACT;
                isOslcPreview = true;
            }
            // If the chosen key is missing or its value is not an object, no hover data is
            // produced.
            JSONObject cr = preview.Get(type) as JSONObject;
            if (cr == null)
            {
                return null;
            }

            // Decode HTML-decodes the title and strips control characters from it; the icon URL is
            // kept exactly as given.
            RichHoverData rhd = new RichHoverData()
            {
                Title = Decode(cr.Get(TITLE) as string),
                IconUrl = cr.Get(ICON) as string,
                RequiresAuthentication = false
            };

            if (isOslcPreview)
            {
                // In the OSLC layout, a missing preview object leaves that preview's URL null and
                // its size at the default Size. Hint strings go through parseSizeInToPx, so "2em"
                // gives 24 and a missing hint gives 300.
                JSONObject smallPreview = cr.Get(SMALL_PREVIEW) as JSONObject;
                if (smallPreview != null)
                {
                    rhd.SmallPreview = smallPreview.Get(DOCUMENT) as string;
                    rhd.SmallSize = new Size(parseSizeInToPx(smallPreview.Get(HINT_WIDTH) as string), 
                                             parseSizeInToPx(smallPreview.Get(HINT_HEIGHT) as string));
                }
                JSONObject largePreview = cr.Get(LARGE_PREVIEW) as JSONObject;
                if (largePreview != null)
                {
                    rhd.LargePreview = largePreview.Get(DOCUMENT) as string;
                    rhd.LargeSize = new Size(parseSizeInToPx(largePreview.Get(HINT_WIDTH) as string),
                                             parseSizeInToPx(largePreview.Get(HINT_HEIGHT) as string));
                }
            }
            else
            {  // JSON compact rendering
                // In the flat layout both sizes are always set. A missing or unreadable width or
                // height becomes 300 through parseSizeInDouble, so a preview with no sizes is 300
                // by 300.
                rhd.SmallPreview = cr.Get(SMALL_PREVIEW) as string;
                rhd.SmallSize = new Size(parseSizeInDouble(cr.Get(SMALL_WIDTH)), 
                                         parseSizeInDouble(cr.Get(SMALL_HEIGHT)));

                rhd.LargePreview = cr.Get(LARGE_PREVIEW) as string;
                rhd.LargeSize = new Size(parseSizeInDouble(cr.Get(LARGE_WIDTH)),
                                         parseSizeInDouble(cr.Get(LARGE_HEIGHT)));    
            }

            return rhd;
        }

        /// <summary>
        /// Gets the CompactRenderingJSON object for a given resource.
        /// </summary>
        /// <param name="compactRenderingJson">Compact rendering JSON of format { compactRendering: { <href>: <CompactRendering>} } where CompactRendering can be of type Open service Compact or RTC compact rendering</param>
        /// <param name="linkUrl">HRef in compactRenderingJson for current hover</param>
        /// <returns>the JSONObject for the given resource or null if none is found.</returns>
        private static JSONObject GetPreviewJSON(JSONObject compactRenderingJson, string linkUrl)
        {
            // The lookups run in a fixed order and stop at the first object found: the raw href,
            // then the raw href with the repository URL swapped for its public URI, then the same
            // two steps with the URL-decoded href.
            if (compactRenderingJson == null)
            {
                return null;
            }

            // try to find preview JSON and handle the case of the href being a public URI.

            String key = GetKey(compactRenderingJson, linkUrl, false);
            JSONObject preview = compactRenderingJson.Get(key) as JSONObject;
            if (preview == null)
            {
                key = GetKey(compactRenderingJson, linkUrl, true);
                preview = compactRenderingJson.Get(key) as JSONObject;
            }
            if (preview == null)
            {
                string decodedHref = HttpUtility.UrlDecode(linkUrl);
                // The decoded form is tried only when decoding changes the href (for example
                // "a%20b" becomes "a b"), so an href with no escapes is not looked up twice.
                if (!String.Equals(linkUrl, decodedHref) && !string.IsNullOrEmpty(decodedHref))
                {
                    key = GetKey(compactRenderingJson, decodedHref, false);
                    preview = compactRenderingJson.Get(key) as JSONObject;
                    if (preview == null)
                    {
                        key = GetKey(compactRenderingJson, decodedHref, true);
                        preview = compactRenderingJson.Get(key) as JSONObject;
                    }
                }
            }
            return preview;
            
        }

        /// <summary>
        /// Parses the XML response from the CQ to parse the title, smallPreviewHref and largePreviewHref for link resource
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        internal static RichHoverData ParseResponseXML(string response)
        {
            // Null or empty input skips all parsing and returns null.
            RichHoverData richHoverData = null;

            if (!string.IsNullOrEmpty(response))
            {
                // This text check runs before any XML parsing, so text without the namespace is
                // never parsed.
                if (!response.Contains(TERMS_NS))
                {
                    // Not a supported xml
                    return null;
                }

                try
                {
                    // With XmlResolver set to null, the parser does not fetch external resources
                    // named by the document. Setting InnerXml parses the text and throws on
                    // malformed XML; the catch below logs that failure.
                    XmlDocument doc = new XmlDocument { XmlResolver = null, InnerXml = response };

                    XPathNavigator navigator = doc.CreateNavigator();
                    XmlNamespaceManager manager = GetNamespaceManager(navigator);

                    // Get Title
                    richHoverData = new RichHoverData();

                    // The object exists before these queries run. An exception from here on
                    // returns the partly filled object, while a parse failure above leaves the
                    // result null.
                    richHoverData.Title = GetValue(navigator,manager,OSLC_TITLE_URI,CR_TITLE_URI);
                    richHoverData.IconUrl = GetValue(navigator, manager, OSLC_ICON_URI, CR_ICON_URI);
                    richHoverData.LargePreview = GetValue(navigator, manager, OSLC_LARGE_PREVIEW_URI, CR_LARGE_PREVIEW_URI);
                    richHoverData.SmallPreview = GetValue(navigator, manager, OSLC_SMALL_PREVIEW_URI, CR_SMALL_PREVIEW_URI);

                    // Sizes are read only when the matching preview URL is non-empty; otherwise
                    // the size keeps its default. Values go through CalculatePixelValue, so a
                    // width of "10em" gives 160.
                    if (!string.IsNullOrEmpty(richHoverData.LargePreview))
                    {
                        string width = GetValue(navigator, manager, OSLC_LARGE_WIDTH_URI, CR_LARGE_WIDTH_URI);
                        string height = GetValue(navigator, manager, OSLC_LARGE_HEIGHT_URI, CR_LARGE_HEIGHT_URI);
                        richHoverData.LargeSize = new Size(CalculatePixelValue(width), CalculatePixelValue(height));
                    }

                    if (!string.IsNullOrEmpty(richHoverData.SmallPreview))
                    {
                        string width = GetValue(navigator, manager, OSLC_SMALL_WIDTH_URI, CR_SMALL_WIDTH_URI);
                        string height = GetValue(navigator, manager, OSLC_SMALL_HEIGHT_URI, CR_SMALL_HEIGHT_URI);
                        richHoverData.SmallSize = new Size(CalculatePixelValue(width), CalculatePixelValue(height));
                    }

                }
                catch (Exception ex)
                {
                    // Failures are logged as warnings and not rethrown, so callers receive either
                    // null or a partial result.
                    RTCTrace.Msg(TraceLevel.Warning, "Error parsing hover XML " + ex);
                }
            }
            return richHoverData;
        }

        /// <summary>
        /// Binds the rdf, dc, jp and oslc prefixes used by the XPath constants to their namespace
        /// URIs on the navigator's name table. A null navigator yields null.
        /// </summary>
        private static XmlNamespaceManager GetNamespaceManager(XPathNavigator navigator)
        {
            if (navigator != null)
            {
                XmlNamespaceManager manager = new XmlNamespaceManager(navigator.NameTable);
                manager.AddNamespace("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                manager.AddNamespace("dc", TERMS_NS);
                manager.AddNamespace("jp", "http://jazz.net/xmlns/prod/jazz/presentation/1.0/");
                manager.AddNamespace("oslc", "http://open-services.net/ns/core#");
                return manager;
            }
            return null;
        }

        /// <summary>
        /// Returns the string value of the first node matched by the OSLC path, or by the
        /// compact-rendering path when the first matches nothing, or null when neither matches. For
        /// attribute paths the value is the attribute text.
        /// </summary>
        public static string GetValue(XPathNavigator navigator, XmlNamespaceManager manager, string oslcXQuery, string crXQuery)
        {
            XPathNavigator node = navigator.SelectSingleNode(oslcXQuery, manager);
            if (node == null)
            {
                node = navigator.SelectSingleNode(crXQuery, manager);
            }
            return node == null ? null : node.Value;
        }

        /// <summary>
        /// Converts a size string to whole pixels: em and ex values are multiplied by 16, and px or
        /// unitless values are taken as they are. Units are found with Contains, em first, then
        /// removed with Replace. int.TryParse leaves 0 on failure, so "10em" gives 160, "25px"
        /// gives 25, "1.5em" gives 0, and null or empty gives 0.
        /// </summary>
        private static int CalculatePixelValue(string value)
        {
            int returnValue = 0;

            if (!string.IsNullOrEmpty(value))
            {
                // em are 16px high for common browsers
                if (value.Contains(SizeUnit.em.ToString()))
                {
                    value = value.Replace(SizeUnit.em.ToString(), "");
                    int.TryParse(value, out returnValue);
                    returnValue = returnValue * 16;
                }
                else if (value.Contains("ex"))
                {
                    value = value.Replace("ex", "");
                    int.TryParse(value, out returnValue);
                    returnValue = returnValue * 16;
                }
                else if (value.Contains(SizeUnit.px.ToString()))
                {
                    value = value.Replace(SizeUnit.px.ToString(), "");
                    int.TryParse(value, out returnValue);
                }
                // no unit specified being set in pixel
                else
                {
                    int.TryParse(value, out returnValue);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Null or empty input is returned unchanged; any other input is HTML-decoded first and
        /// then stripped of control characters.
        /// </summary>
        private static string Decode(string str)
        {
            if (!String.IsNullOrEmpty(str)){
                return com.ibm.team.foundation.ui.labels.LabelUtil.RemoveControlCharacters(HttpUtility.HtmlDecode(str));
            }
            return str;
        }

        /// <summary>
        /// Returns the first response key that equals the href or is a prefix of it, in the order
        /// Keys enumerates them. With no match it returns the href itself, and a null or empty href
        /// gives null. With usePublicURI, the href is first rewritten to the public URI, but only
        /// when its repository is logged in and reports one.
        /// </summary>
        private static String GetKey(JSONObject response, string linkUrl, bool usePublicURI)
        {
            string key = null;
            // try the link url for exact match, or for match with the domain first
            if (!string.IsNullOrEmpty(linkUrl))
            {
                if (usePublicURI)
                {
                    // If public URI is used, repository location may not be referenced in the href. Swap with public URI
                    ITeamRepository repository = GetConnectedRepositoryForUri(linkUrl);
                    if ((repository != null) && (repository.ServerInfo != null) && !String.IsNullOrEmpty(repository.ServerInfo.PublicUri))
                    {
                        linkUrl = ReplaceWithPublicURL(linkUrl, repository.ConnectionInfo.RepositoryURI, repository.ServerInfo.PublicUri);
                    }
                }
                key = linkUrl;
                foreach (object responseKey in response.Keys)
                {
                    string key2 = responseKey as string;
                    if (!string.IsNullOrEmpty(key2))
                    {
                        if (linkUrl.Equals(key2) || linkUrl.StartsWith(key2))
                        {
                            key = key2;
                            break;
                        }
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// Replaces the repository URL in the link with the external public URL
        /// </summary>
        /// <param name="linkUrl">Original link url</param>
        /// <param name="repositoryUri"></param>
        /// <param name="publicUri"></param>
        /// <returns></returns>
        private static string ReplaceWithPublicURL(string linkUrl, string repositoryUri, string publicUri)
        {
            return linkUrl.Replace(SuffixSlash(repositoryUri), SuffixSlash(publicUri));
        }

        /// <summary>
        /// Suffix a url with a slash
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static string SuffixSlash(string url)
        {
            if (!String.IsNullOrEmpty(url))
            {
                if (!url.EndsWith("/"))
                {
                    url += "/";
                }
            }
            return url;
        }

        /// <summary>
        /// Gets the connected team repository for a given uri.
        /// </summary>
        /// <param name="uri"></param>
        /// <returns>the repository or null if there is none.</returns>
        private static ITeamRepository GetConnectedRepositoryForUri(String uri)
        {
            ITeamRepository repository = null;
            // Returns a repository only when the platform manages one for this URI and it is in
            // the LOGGED_IN state; any other case gives null.
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out repository) && repository != null)
            {
                if (repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    return repository;
                }
            }
            return null;
        }

        private static double parseSizeInDouble(object size)
        {
            if (size != null)
            {
                if (size is Int64)
                {
                    return Convert.ToDouble((long)size);
                }
                if (size is Double)
                {
                    return Convert.ToDouble((double)size);
                }
                if (size is Int32)
                {
                    return Convert.ToDouble((int)size);
                }
                if (size is string)
                {
                    try
                    {
                        return Convert.ToDouble(size as string);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return 300;
        }

        /// <summary>
        /// Parse size strings expressed in units to pixels at 12px/em
        /// </summary>
        /// <param name="sizeString"></param>
        /// <returns>The size value in double, expressed in pixels</returns>
        private static double parseSizeInToPx(string sizeString)
        {
            // Trims the string, strips a trailing "em" or "px" and parses the rest; em values are
            // scaled by 12 and other values are kept. For example, " 2em " gives 24 and "150px"
            // gives 150. This scale of 12 per em differs from the 16 that CalculatePixelValue
            // uses. Null input returns 300, and unparseable input also returns 300 after a warning
            // is logged.
            if (sizeString != null)
            {
                try
                {
                    sizeString = sizeString.Trim();
                    double parsedFloat;
                    // Strip the units
                    if (sizeString.EndsWith(ResourcePreviewParser.SizeUnit.em.ToString()) || sizeString.EndsWith(ResourcePreviewParser.SizeUnit.px.ToString()))
                    {
                        String substring = sizeString.Substring(0,sizeString.Length-2);
                        parsedFloat = double.Parse(substring);
                    }
                    else
                    {
                        parsedFloat = Convert.ToDouble(sizeString);
                    }
                    // Convert to pixel value
                    if (sizeString.EndsWith(ResourcePreviewParser.SizeUnit.em.ToString()))
                    {
                        return parsedFloat * 12;
                    }
                    else
                    {
                        return parsedFloat;
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error parsing size string " + ex);
                }
            }
            return 300;
        }
    }

    /// <summary>
    /// Class representing context menu hover data that contains the link to the image for a link resource.
    /// </summary>
    public class RichHoverData
    {
        /// <summary>
        /// URL of the preview document, taken from the document entry or from the rdf:resource
        /// attribute.
        /// </summary>
        public string SmallPreview;
        public string LargePreview;
        /// <summary>
        /// Preview sizes in pixels. A size stays at the default Size when the OSLC JSON path or the
        /// XML path finds no matching preview.
        /// </summary>
        public Size SmallSize;
        public Size LargeSize;
        /// <summary>
        /// Taken unchanged from the icon entry or attribute; it is not decoded the way the JSON
        /// title is.
        /// </summary>
        public string IconUrl;
        public string Title;
        /// <summary>
        /// Neither parser in this class sets this to true; AuthRequired reports the OAuth case
        /// through its own return value.
        /// </summary>
        public bool RequiresAuthentication;
    }
}
