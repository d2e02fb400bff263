/*
 * Holds a unit-test tool's settings, read once in the constructor from the home, components,
 * testfile and arguments attributes on the XML document's first child. Arguments pass through
 * CodeToolUtil.GetArguments before they are stored. When the XML cannot be parsed, the error is
 * traced and every field stays null.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace com.ibm.team.filesystem.ui.codetools
{
    public abstract class AbstractUnitTestToolConfigData : ToolConfigData
    {
        private readonly string configXML;
        private string toolHome;
        private string toolArguments;
        private string excludedComponents;
        private string testFile;

         /// <summary>
         /// Parsing runs in this base constructor, before any derived constructor body, so the
         /// values are set by the time construction finishes.
         /// </summary>
         protected AbstractUnitTestToolConfigData(bool overrulable,String configXML)
            : base(overrulable)
        {
            this.configXML = configXML;
            this.ParseXML();
        }

         protected void ParseXML()
         {
             try
             {
                 XmlDocument xmlDocument = new XmlDocument();
                 xmlDocument.InnerXml = configXML;
                 XPathNavigator nav = xmlDocument.FirstChild.CreateNavigator();
                 // XmlDocument.NamespaceURI is empty, so these lookups find attributes that have
                 // no namespace; a missing attribute yields an empty string.
                 this.toolHome = nav.GetAttribute("home", xmlDocument.NamespaceURI);
                 this.excludedComponents = nav.GetAttribute("components", xmlDocument.NamespaceURI);
                 this.testFile = nav.GetAttribute("testfile", xmlDocument.NamespaceURI);
                 this.toolArguments = CodeToolUtil.GetArguments(nav.GetAttribute("arguments", xmlDocument.NamespaceURI));
             }
             catch (Exception e)
             {
                 // Error level means RTCTrace.Msg writes both lines regardless of switch settings.
                 RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error Parsing Unit test tool data");
                 RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Exception :" + e);
             }
         }

         public String TestFile
         {
             get { return this.testFile; }
         }

        /// <summary>
        /// Comes from the components attribute and is visible only to derived classes.
        /// </summary>
        protected String ExcludedComponents
         {
             get { return this.excludedComponents; }
         }

        public override String ToolHome
        {
            get { return this.toolHome; }
        }

        public override String Arguments
        {
            get { return toolArguments; }
        }
    }
}
