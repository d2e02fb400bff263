/*
 * Reads the settings of a command-line analysis tool from the tool element XML that CodeAnalyzer
 * hands to the factory, and exposes them through the ToolConfigData properties. Parsing happens
 * once, in the constructor. It reads the name, home, excludeprojects and arguments attributes from
 * the first node, while the command name is fixed.
 */
namespace com.ibm.team.filesystem.ui.codetools
{
    using System;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.XPath;

    using com.ibm.team.RTC.NET.diagnostic;

    internal class FxCopConfigData : CodeAnalysisToolConfigData
    {
        private readonly string configXML;
        private string toolHome;
        private string toolName;
        private String[] excludedProjects;
        private string toolArguments = null;

        private const string FxCopCmd = "FxCopCmd.exe";
        public FxCopConfigData(bool overrulable, string configXML) : base(overrulable)
        {
            this.configXML = configXML;
            ParseXML();
        }

        private void ParseXML()
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.InnerXml = configXML;
                // Attributes are read from the document's first node, so the XML must begin with
                // the tool element. XmlDocument.NamespaceURI is empty, so only unprefixed
                // attributes match.
                XPathNavigator toolNavigator = xmldoc.FirstChild.CreateNavigator();
                toolName = toolNavigator.GetAttribute("name", xmldoc.NamespaceURI);
                toolHome = toolNavigator.GetAttribute("home", xmldoc.NamespaceURI);
                excludedProjects = GetProjects(toolNavigator.GetAttribute("excludeprojects", xmldoc.NamespaceURI));
                // For an attribute of the form ${X}, GetArguments returns the value of environment
                // variable X. If X is unset, or the form does not match, it returns the text
                // itself with the quotes replaced by PreProcessArgumentXml restored.
                toolArguments = CodeToolUtil.GetArguments(toolNavigator.GetAttribute("arguments", xmldoc.NamespaceURI));
            }
            catch (Exception e)
            {
                // On a parse failure the error is only traced. Fields not reached keep their
                // defaults, which is null for excludedProjects and the strings.
                RTCTrace.Msg(TraceLevel.Error, "Error Parsing FxCop tool data");
                RTCTrace.Msg(TraceLevel.Error, "Exception :" + e);
            }
        }

        public override string ToolID
        {
            get { return "com.ibm.team.scm.vsclient.fxcop"; }
        }

        public override string ToolHome
        {
            get { return toolHome; }
        }

        public override string Command
        {
            get { return FxCopCmd; }
        }
        
        public override string ToolName
        {
            get { return toolName; }
        }

        public override string Arguments
        {
            get { return toolArguments; }
        }

        protected override string[] ExcludedProjects
        {
            get { return excludedProjects; }
        }

        private static string[] GetProjects(string attribute)
        {
            if (string.IsNullOrEmpty(attribute))
            {
                return new string[] { };
            }
            else
            {
                // "A,,B" gives A and B. Spaces are kept, so "A, B" gives "A" and " B".
                return attribute.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
