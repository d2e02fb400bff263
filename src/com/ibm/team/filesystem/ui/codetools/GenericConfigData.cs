/*
 * Reads the settings of a tool whose command is configurable from the tool element XML passed in
 * by the factory, and exposes them through the ToolConfigData properties. Parsing happens once, in
 * the constructor. It reads the name, home, excludeprojects, arguments and command attributes of
 * the first node, where a missing attribute reads as an empty string.
 */
namespace com.ibm.team.filesystem.ui.codetools
{
    using System;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.XPath;

    using com.ibm.team.RTC.NET.diagnostic;

    internal class GenericConfigData : CodeAnalysisToolConfigData
    {
        private readonly string configXML;

        private string toolHome;
        private string toolName;
        private String[] excludedProjects;
        private string toolArguments = null;
        private string command;

        public GenericConfigData(bool overrulable, string configXML) : base(overrulable)
        {
            this.configXML = configXML;
            ParseXML();
        }

        private void ParseXML()
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // Attributes come from the document's first node, so the XML must begin with the
                // tool element. Only unprefixed attributes match, because XmlDocument.NamespaceURI
                // is empty.
                xmldoc.InnerXml = configXML;
                XPathNavigator toolNavigator = xmldoc.FirstChild.CreateNavigator();
                toolName = toolNavigator.GetAttribute("name", xmldoc.NamespaceURI);
                toolHome = toolNavigator.GetAttribute("home", xmldoc.NamespaceURI);
                excludedProjects = GetProjects(toolNavigator.GetAttribute("excludeprojects", xmldoc.NamespaceURI));
                // ${X} resolves to environment variable X. An unset variable, or any other text,
                // comes back as written, with the internal quote token turned back into real
                // quotes.
                toolArguments = CodeToolUtil.GetArguments(toolNavigator.GetAttribute("arguments", xmldoc.NamespaceURI));
                // Unlike FxCopConfigData, the command comes from the XML. If the attribute is
                // missing, Command is an empty string.
                command = toolNavigator.GetAttribute("command", xmldoc.NamespaceURI);
            }
            catch (Exception e)
            {
                // Failures are only traced. Settings not reached before the exception stay null.
                RTCTrace.Msg(TraceLevel.Error, "Error Parsing Generic tool data");
                RTCTrace.Msg(TraceLevel.Error, "Exception :" + e);
            }
        }

        private static string[] GetProjects(string attribute)
        {
            if (string.IsNullOrEmpty(attribute))
            {
                return new string[] { };
            }
            else
            {
                // "A,,B" gives A and B. Surrounding spaces are not trimmed.
                return attribute.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public override string ToolID
        {
            get { return "com.ibm.team.scm.vsclient.generic"; }
        }

        public override string ToolHome
        {
            get { return toolHome; }
        }

        public override string Command
        {
            get { return command; }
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
    }
}
