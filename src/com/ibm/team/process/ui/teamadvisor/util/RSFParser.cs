/*
 * Pulls values out of RSF XML strings by finding elements by tag name and reading their value
 * attribute, and a tag counts only when exactly one such element exists. GetAdviseType passes the
 * fRequires value through ServerAdviseTypes. GetDescription reads the text element's value as a
 * second XML document and returns the inner markup of its description element. GetUUIDFromHandle
 * picks one token from a space-separated handle string. Parse errors are logged as warnings and
 * become UNKNOWN, null or a partial map.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.teamadvisor.data;

namespace com.ibm.team.process.ui.teamadvisor.util
{
    public class RSFParser
    {
        private const String PROBLEM_ID_TAG = "fRequires";
        private const String ISA_HANDLE = "handle";

        private const String TEXT_TAG = "text";
        private const String DESCRIPTION_TAG = "description";
        private const char SPACE = ' ';

        #region Parse for AdviseType (determines advise icon)
        public static AdviseType GetAdviseType(String xmlData)
        {
            if (!String.IsNullOrEmpty(xmlData))
            {
                try
                {
                    XmlDocument tempDoc = new XmlDocument();
                    tempDoc.InnerXml = xmlData;
                    XmlNodeList requiredIds = tempDoc.GetElementsByTagName(PROBLEM_ID_TAG);

                    // Zero or several fRequires elements give UNKNOWN; a single one without a
                    // value attribute throws inside the try, is logged, and also gives UNKNOWN.
                    if (requiredIds.Count == 1)
                    {
                        return ServerAdviseTypes.GetAdviseType(requiredIds[0].Attributes["value"].Value);
                    }
                }
                catch(Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error parsing RSF for ProblemID" + e);
                }
            }

            return AdviseType.UNKNOWN;
        }
        #endregion

        #region Parse for value by tag / tags
        public static String GetValueByTag(String xmlData, String tagName)
        {
            if (!String.IsNullOrEmpty(xmlData) && !String.IsNullOrEmpty(tagName))
            {
                try
                {
                    XmlDocument tempDoc = new XmlDocument();
                    tempDoc.InnerXml = xmlData;
                    // GetElementsByTagName searches the whole document, so a matching element at
                    // any depth counts toward the single-match rule.
                    XmlNodeList requiredIds = tempDoc.GetElementsByTagName(tagName);

                    if (requiredIds.Count == 1)
                    {
                        return requiredIds[0].Attributes["value"].Value;
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error parsing RSF for tag" + e);
                }
            }

            return null;
        }

        public static String GetDescription(String xmlData)
        {
            // The text element's value attribute holds escaped XML; the parser unescapes it, so
            // the returned string can be parsed again as a document.
            String rfsString = GetValueByTag(xmlData, TEXT_TAG);

            if (!String.IsNullOrEmpty(rfsString))
            {
                try
                {
                    XmlDocument tempDoc = new XmlDocument();
                    tempDoc.InnerXml = rfsString;
                    XmlNodeList requiredIds = tempDoc.GetElementsByTagName(DESCRIPTION_TAG);

                    if (requiredIds.Count == 1)
                    {
                        // InnerXml keeps the description's child markup instead of only its text.
                        return requiredIds[0].InnerXml;
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error parsing RSF for description" + e);
                }
            }

            return null;
        }

        public static IDictionary<String, String> GetValuesByTags(String xmlData, String[] tagNames)
        {
            IDictionary<String, String> valueMap = new Dictionary<String, String>();
            if (!String.IsNullOrEmpty(xmlData) && tagNames != null && tagNames.Length > 0)
            {
                try
                {
                    XmlDocument tempDoc = new XmlDocument();
                    tempDoc.InnerXml = xmlData;

                    foreach (String tag in tagNames)
                    {
                        XmlNodeList requiredIds = tempDoc.GetElementsByTagName(tag);

                        // A tag with zero or several matches is left out of the map, and a tag
                        // listed twice is stored once.
                        if (requiredIds.Count == 1)
                        {
                            if (!valueMap.ContainsKey(tag))
                            {
                                valueMap[tag] = requiredIds[0].Attributes["value"].Value;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception stops the loop, so the returned map holds only the tags read
                    // before the failure.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error parsing RSF for tags" + e);
                }
            }

            return valueMap;
        }

        #endregion

        #region Handle Helpers

        private static String[] TokenizeHandleString(String handleStr)
        {
            if (!String.IsNullOrEmpty(handleStr))
            {
                // Splits at every single space, so two spaces in a row give an empty token that
                // still counts toward the length.
                return handleStr.Split(SPACE);
            }

            return null;
        }

        public static String GetUUIDFromHandle(String handleStr)
        {
            String[] handleStringTokens = TokenizeHandleString(handleStr);

            // Only a handle of exactly four tokens is accepted, and the third token is returned:
            // "a b c d" gives "c", while a three- or five-token string gives null.
            if (handleStringTokens != null && handleStringTokens.Length == 4)
            {
                return handleStringTokens[2];
            }

            return null;
        }

        #endregion
    }
}
