using System;
using System.Xml;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// External entities resolve to nothing, so no file or network access happens during parsing.
    /// </summary>
    public class XmlSafeResolver : XmlUrlResolver
    {
        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            // external entities are never resolved
            return null;
        }
    }

    public class XmlParserUtil
    {
        // Also see: http://msdn.microsoft.com/en-us/library/7dhky2f8.aspx
        // This has been enabled here for todays work item which has XML content as its description.
        // When the browser control also parses it as an html, then it shows a weird error in userscripts
        // about "Note that DTD processing is enabled, which could potentially be unsafe."
        //
        // This error appears clicking the "StackTrace and items" in the LogInspectorView.
        // The idea probably should be to create a custom Export Stacktrace and items page for it,
        // but until then, use this safest resolver to avoid entity loops.
        public static XmlReaderSettings GetSafeXmlReaderSettings()
        {
            // DTDs are parsed, but the entity size cap and the null resolver limit entity
            // expansion.
            return new XmlReaderSettings
            {
                MaxCharactersFromEntities = 4096, // default for the logout xmls is 550 char.
                DtdProcessing = DtdProcessing.Parse,
                XmlResolver = new XmlSafeResolver()
            };
        }
    }
}
