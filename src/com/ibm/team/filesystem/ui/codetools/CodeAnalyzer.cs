/*
 * Decides whether a deliver may go ahead. For each flow target it reads a precondition from the
 * target's process XML, turns it into tool configuration data and runs that tool over the projects
 * the target's change sets touch. The constructor wraps each FlowTargetData in a FlowTargetInfo.
 * RunAnalysis or RunTest then calls Run, which fills each wrapper's ConfigData through
 * ParseXmlAndGetData and gathers the advice returned by CodeToolFactory into Advises. Success and
 * CanOverride are meant to be read after a run, and both reflect only the latest run.
 */
namespace com.ibm.team.filesystem.ui.codetools
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;

    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.data;
    using com.ibm.team.repository.common;
    using com.ibm.team.repository.client.internalimpl;
    using com.ibm.team.filesystem.ui.resources;

    using com.ibm.team.RTC.NET.diagnostic;
    using System.Diagnostics;

    internal class CodeAnalyzer
    {
        /// <summary>
        /// Paired with CMD or COMPONENTS as the start and end markers for
        /// CodeToolUtil.PreProcessArgumentXml, which rewrites quotes found between them. The
        /// arguments attribute must therefore appear before the end marker in the action text, or
        /// no rewrite happens.
        /// </summary>
        private const string ARG = "arguments=\"";
        private const string CMD = "command=\"";
        private const string COMPONENTS = "components=\"";

        /// <summary>
        /// Matched against the id attribute of each precondition element. RunAnalysis uses this one
        /// and RunTest uses UNIT_TEST_PRECONDITION_ID.
        /// </summary>
        private const string STATIC_ANALYSIS_PRECONDITION_ID = "com.ibm.team.process.vsclient.deliver.requireStaticAnalysis";
        private const string UNIT_TEST_PRECONDITION_ID = "com.ibm.team.process.vsclient.deliver.requireVsTestRun";

        private readonly IScmFunctions scmProvider;
        /// <summary>
        /// One wrapper per flow target, built once in the constructor. Run overwrites each
        /// wrapper's ConfigData, so results from an earlier run are replaced, not merged.
        /// </summary>
        private List<FlowTargetInfo> flowTargets;
        
        /// <summary>
        /// Null until the first Run. Each run replaces it with a new list holding the advice from
        /// every analysed target.
        /// </summary>
        public List<SubOperationData> Advises
        {
            get;
            private set;
        }

        public bool Success
        {
            get;
            private set;
        }

        /// <summary>
        /// The foreach in GetFlowTargetInfo needs a non-null flowTargetData. An empty sequence
        /// gives an analyzer whose runs always succeed, because no advice can be collected.
        /// </summary>
        internal CodeAnalyzer(IScmFunctions provider, IEnumerable<FlowTargetData> flowTargetData)
        {
            Advises = null;
            scmProvider = provider;
            flowTargets = GetFlowTargetInfo(flowTargetData);
        }

        private List<FlowTargetInfo> GetFlowTargetInfo(IEnumerable<FlowTargetData> flowTargetData)
        {
            List<FlowTargetInfo> targetInfo = new List<FlowTargetInfo>();
            foreach (FlowTargetData data in flowTargetData)
            {
                targetInfo.Add(new FlowTargetInfo(data));
            }
            return targetInfo;
        }

        /// <summary>
        /// Logical AND over every target's IsOverrulable, so one target whose precondition resolves
        /// to not overrulable makes this false. It is true with no targets, and also before any
        /// run, since each ConfigData is still null then.
        /// </summary>
        public bool CanOverride
        {
            get
            {
                bool canOverride = true;
                if (flowTargets != null)
                {
                    foreach (FlowTargetInfo targetInfo in flowTargets)
                    {
                        canOverride &= targetInfo.IsOverrulable;
                    }
                }
                return canOverride;
            }
        }


        internal bool ShouldRunCodeAnalysis()
        {
            return true;
        }

        internal bool ShouldRunUnitTests()
        {
            return true;
        }

        #region Derive the configuration data for each FlowTarget
        /// <summary>
        /// Parses the XML and gets the data.
        /// </summary>
        /// <param name="xmlData">The XML data.</param>
        /// <param name="preConditionID">The pre condition ID.</param>
        /// <param name="startingString">The starting string.</param>
        /// <param name="endingString">The ending string.</param>
        /// <param name="repoName">Name of the repo.</param>
        /// <param name="paName">Name of the pa.</param>
        /// <returns>the generated tool configuration data</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "If there is any problem getting XML data do nothing.")]
        private static ToolConfigData ParseXmlAndGetData(string xmlData, string preConditionID, string startingString, string endingString, string repoName, string paName)
        {
            ToolConfigData configData = null;
            // Stays true when no precondition matches. On a match bool.TryParse overwrites it, and
            // a missing or non-boolean overrulable attribute yields false, not true.
            bool overrulable = true;
            string toolId = null;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.InnerXml = xmlData;

                // GetElementsByTagName matches the qualified name, so preconditions must use
                // exactly this prefix. The loop does not stop at a match, so if several
                // preconditions share the id, the last one wins.
                foreach (XmlElement precondition in xmldoc.GetElementsByTagName("jp06:precondition"))
                {
                    XPathNavigator navigator = precondition.CreateNavigator();
                    if (navigator != null)
                    {
                        string id = navigator.GetAttribute("id", precondition.NamespaceURI);
                        if (preConditionID.Equals(id))
                        {
                            bool.TryParse(navigator.GetAttribute("overrulable", precondition.NamespaceURI), out overrulable);
                            // The action is taken to be the first child, and its text content is
                            // itself XML describing the tool. A precondition with no children
                            // leaves action null, and the resulting exception lands in the catch
                            // below.
                            XmlNode action = precondition.FirstChild;

                            XmlDocument adviceNode = new XmlDocument();
                            // An action text containing arguments="/out:"r.xml"" command="x" would
                            // not parse as XML. The preprocessing turns the inner quotes into an
                            // internal token, giving arguments="/out:<token>r.xml<token>", and
                            // CodeToolUtil.GetArguments later restores them.
                            adviceNode.InnerXml = CodeToolUtil.PreProcessArgumentXml(action.InnerText, startingString, endingString);

                            // The tool element is expected two levels down: the root of the action
                            // XML, then its first child. If either is missing, configData stays
                            // null and the target is not analysed.
                            if (adviceNode.FirstChild != null && adviceNode.FirstChild.FirstChild != null)
                            {
                                XmlNode toolNode = adviceNode.FirstChild.FirstChild;
                                toolId = toolNode.CreateNavigator().GetAttribute("id", toolNode.NamespaceURI);
                                // The factory receives the root's inner XML, which is the tool
                                // element itself; the config data classes then read it through
                                // xmldoc.FirstChild.
                                configData = CodeToolFactory.DefaultInstance.GetConfigData(toolId,
                                                                                            overrulable,
                                                                                            adviceNode.FirstChild.InnerXml);
                                // Null here means the factory did not recognise toolId. Rather
                                // than skipping the target, an error config carrying one ERROR
                                // advice is built so the run reports the unsupported tool.
                                if (configData == null)
                                {
                                    // The cast requires the factory to return a
                                    // DummyErrorConfigData for DummyErrorTool.TOOL_ID;
                                    // DummyErrorTool.GetToolData creates exactly that type.
                                    DummyErrorConfigData temp = (DummyErrorConfigData)CodeToolFactory.DefaultInstance.GetConfigData(DummyErrorTool.TOOL_ID, overrulable, null);
                                    temp.AddAddvise(new SubOperationData(string.Empty)
                                    {
                                        Severity = Severity.ERROR,
                                        Message = FilesystemUIResources.UnsupportedTool,
                                        Problem = string.Format(FilesystemUIResources.UnsupportedToolErrorMsg, toolId),
                                        Data = null,
                                        Reason = string.Format(FilesystemUIResources.FailedReadingProcessConfMsg, paName, repoName)
                                    });
                                    configData = temp;
                                }                                
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure ends here and replaces a result from an earlier match with an error
                // config: malformed XML, a missing action, or a failing factory call. overrulable
                // keeps whatever value it held when the exception was thrown.
                RTCTrace.Msg(TraceLevel.Error, string.Format("Error parsing the precondition xml for project area {0} in repository {1} having xml {2}", paName, repoName, xmlData));
                DummyErrorConfigData errConfigData = (DummyErrorConfigData)CodeToolFactory.DefaultInstance.GetConfigData(DummyErrorTool.TOOL_ID, overrulable, null);
                errConfigData.AddAddvise(new SubOperationData(string.Empty)
                {
                    Severity = Severity.ERROR,
                    Message = FilesystemUIResources.ErrorAnalysisMessage,
                    Problem = FilesystemUIResources.FailedReadingProcessConfiguration,
                    Data = null,
                    Reason = string.Format(FilesystemUIResources.FailedReadingProcessConfMsg, paName, repoName)
                });
                configData = errConfigData;
                
            }
            
            return configData;
        }
        #endregion

        #region Value Judgment Tools
        /// <summary>
        /// Reads the arguments text up to the command attribute.
        /// </summary>
        internal bool RunAnalysis()
        {
            return Run(STATIC_ANALYSIS_PRECONDITION_ID, ARG, CMD);
        }

        /// <summary>
        /// Reads the arguments text up to the components attribute instead of command.
        /// </summary>
        internal bool RunTest()
        {
            return Run(UNIT_TEST_PRECONDITION_ID, ARG, COMPONENTS);
        }

        /// <summary>
        /// Whether Precondition that has been registered runs based on any condition. 
        /// </summary>
        private bool Run(string preConditionID, string startingString, string endingString)
        {
            // A fresh list per call, so Advises never carries advice from an earlier run. The
            // capacity of 1 is only an initial size.
            Advises = new List<SubOperationData>(1);
            foreach (FlowTargetInfo targetInfo in flowTargets)
            {
                // The repository is used only for its connection name, which appears in the error
                // advice built by ParseXmlAndGetData.
                ITeamRepository teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(targetInfo.RepositoryURL);

                // RunAnalysis and RunTest share these wrappers, so after RunTest, ConfigData and
                // CanOverride reflect the unit-test preconditions only.
                targetInfo.ConfigData = ParseXmlAndGetData(targetInfo.GetPrecondtionsXML(), preConditionID, startingString, endingString, teamRepository.ConnectionInfo.Name, targetInfo.ProjectAreaName);

                // Error configs from ParseXmlAndGetData pass this check too, so on stream targets
                // they take the same path as real tool configs.
                if (targetInfo.NeedsAnalysis)
                {
                    ProjectInfo[] affectedProjects = VisualStudioFlowTargetAnalyzerHelper.GetAffectedProjects(scmProvider, targetInfo.GetChangeSets(), null);

                    // Stored on the config so the tool reached through Analyse can see which
                    // projects the change sets affect.
                    targetInfo.ConfigData.EffectedProjects = affectedProjects;

                    List<SubOperationData> adv = CodeToolFactory.DefaultInstance.Analyse(targetInfo.ConfigData, targetInfo.ConfigData.ToolID);
                    if (adv != null && adv.Count > 0)
                    {
                        Advises.AddRange(adv);
                    }
                }
            }

            // No need to lock since RunAnalysis is synchronous
            Success = Advises.Count == 0;
            return Success;
        }
        #endregion

        /// <summary>
        /// Pairs a FlowTargetData with the ConfigData derived from it in the latest run. Every
        /// other member forwards to the wrapped data.
        /// </summary>
        private class FlowTargetInfo
        {
            private FlowTargetData flowTargetData;

            public ToolConfigData ConfigData
            {
                get;
                set;
            }

            public FlowTargetInfo(FlowTargetData flowTargetData)
            {
                this.flowTargetData = flowTargetData;
            }

            public bool NeedsAnalysis
            {
                get
                {
                    // ConfigData is null when no precondition matched, so those targets and all
                    // non-stream targets are skipped by Run.
                    return ConfigData != null && flowTargetData.IsStream;
                }
            }

            public string GetPrecondtionsXML()
            {
                return flowTargetData.PreCondtionXML;
            }

            public List<PCTreeItem> GetChangeSets()
            {
                return flowTargetData.GetChangeSets();
            }

            public string RepositoryURL
            {
                get
                {
                    return flowTargetData.RepositoryURL;
                }
            }

            public string ProjectAreaName
            {
                get
                {
                    return flowTargetData.ProjectAreaName;
                }
            }

            public string ProjectAreaId
            {
                get
                {
                    return flowTargetData.ProjectAreaId;
                }
            }

            public bool IsOverrulable
            {
                get
                {
                    // A target with no config data never blocks an override.
                    return ConfigData == null || ConfigData.IsOverrulable;
                }
            }
        }
    }
}
