/*
 * Decides whether delivering to the given flow targets should be blocked because projects
 * currently have build errors, under a precondition that prohibits compilation errors. The
 * constructor wraps each flow target. RunAnalysis reads the projects in error from the solution
 * build output, then takes each stream target in turn. For each one it parses the precondition
 * XML, and if the precondition with this ID is present it intersects the projects touched by the
 * target's change sets with the failing ones. Every non-empty intersection adds one error advice,
 * and Success is true only when none was added. CanOverride reflects the IsOverrulable flags that
 * this parsing writes.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.utils;
using System.Windows;
using System.Linq;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using System.Xml;
using System.Text;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using System.Xml.XPath;
using com.ibm.team.filesystem.ui.resources;
namespace com.ibm.team.filesystem.ui.advicehandlers.cleanworkspace
{
    class WorkspaceAnalyzer
    {
        private readonly IScmFunctions scmProvider;
        /// <summary>
        /// Holds one wrapper per flow target given to the constructor, in input order; both
        /// CanOverride and RunAnalysis read this list.
        /// </summary>
        private List<FlowTargetInfo> flowTargets;

        /// <summary>
        /// Only a precondition element whose id attribute equals this value is used, and each
        /// advice produced carries this value as its ID.
        /// </summary>
        private const string PRECONDITION_ID = "com.ibm.team.process.deliver.prohibitCompilationErrors";

        public List<SubOperationData> Advises { get; private set; }
        public bool Success { get; private set; }

        /// <summary>
        /// Wraps one flow target and exposes its stream flag, change sets and precondition XML. It
        /// also holds IsOverrulable and Description, which ParseXmlAndGetData fills in.
        /// </summary>
        class FlowTargetInfo
        {
            private filesystem.ui.util.FlowTargetData flowTargetData;

            public FlowTargetInfo(filesystem.ui.util.FlowTargetData flowTargetData)
            {
                this.flowTargetData = flowTargetData;
            }

            /// <summary>
            /// RunAnalysis checks only stream targets. Any target that is never parsed keeps
            /// IsOverrulable at its default of false.
            /// </summary>
            public bool NeedsAnalysis { get { return this.flowTargetData.IsStream; } }

            public string Description { get; set; }

            public List<PCTreeItem> GetChangeSets()
            {
                return this.flowTargetData.GetChangeSets();
            }

            public string GetPrecondtionsXML()
            {
                return this.flowTargetData.PreCondtionXML;
            }
            public bool IsOverrulable { get; set; }

            public string RepositoryURL { get { return this.flowTargetData.RepositoryURL; } }

            public string ProjectAreaName { get { return this.flowTargetData.ProjectAreaName; } }
        }
        
        internal WorkspaceAnalyzer(IScmFunctions provider, IEnumerable<filesystem.ui.util.FlowTargetData> flowTargetData)
        {
            this.Advises = null;
            this.scmProvider = provider;
            flowTargets = GetFlowTargetInfo(flowTargetData);
        }

        private List<FlowTargetInfo> GetFlowTargetInfo(IEnumerable<filesystem.ui.util.FlowTargetData> flowTargetData)
        {
            // Count() walks the sequence once just to size the list, and the loop walks it again,
            // so the source must yield the same items both times.
            List<FlowTargetInfo> flowTargets = new List<FlowTargetInfo>(flowTargetData.Count());
            foreach (filesystem.ui.util.FlowTargetData flowTargetInfo in flowTargetData)
            {
                flowTargets.Add(new FlowTargetInfo(flowTargetInfo));
            }
            return flowTargets;
        }
        

       public bool CanOverride 
       {
           get
           {
               // Starts at true and ANDs in each target's flag. No targets gives true; flags true,
               // false, true give false.
               bool canOverride = true;
               if (flowTargets != null)
               {
                   foreach (FlowTargetInfo flowTarget in flowTargets)
                   {
                       canOverride &= flowTarget.IsOverrulable;
                   } 
               }
               return canOverride;
           }        
       }

        internal bool ShouldAnalyzeWorkspace()
        {
            return true;
        }

        /// <summary>
        /// Reports whether the matching precondition exists. In every outcome the finally block
        /// stores overrulable and description on the target, including after the early return or a
        /// parse error. A missing or non-boolean overrulable attribute makes TryParse set false,
        /// and no match leaves true with a null description.
        /// </summary>
        static bool ParseXmlAndGetData(string xmlData, FlowTargetInfo flowTarget, string repoName, string paName)
        {
            bool isOverrulable = true;
            string description = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.InnerXml = xmlData;

                // Elements are matched by their qualified name, so the prefix in the XML must be
                // exactly jp06.
                XmlNodeList nodes = doc.GetElementsByTagName("jp06:precondition");
                foreach (XmlElement node in nodes)
                {
                    XPathNavigator nav = node.CreateNavigator();
                    if (nav != null)
                    {
                        string id = nav.GetAttribute("id", node.NamespaceURI);
                        if (WorkspaceAnalyzer.PRECONDITION_ID.Equals(id))
                        {
                            bool.TryParse(nav.GetAttribute("overrulable", node.NamespaceURI), out isOverrulable);
                            description = nav.GetAttribute("description", node.NamespaceURI);
                            return true;
                        }
                    }
                }

            }
            catch (Exception)
            {
                // Malformed or null XML ends up here. The Error level makes RTCTrace.Msg write the
                // message whatever the switches say, and the method then returns false with
                // IsOverrulable left true.
                RTCTrace.Msg(TraceLevel.Error, String.Format("Error parsing the precondition xml for project area {0} in repository {1} having xml {2}", paName, repoName, xmlData));
            }
            finally
            {
                flowTarget.IsOverrulable = isOverrulable;
                flowTarget.Description = description;
            }
            return false;
        }

        internal bool RunAnalysis()
        {
            // Advises is replaced on each call, so results from an earlier run are discarded.
            this.Advises = new List<SubOperationData>(1);
            List<string> projectPathsWithErrors = SolutionBuildOutputUtil.GetProjectPathsWithErrors();
            // With no projects in error, no target is examined and Success comes out true.
            if (projectPathsWithErrors != null && projectPathsWithErrors.Count > 0)
            {
                //Get advisory for each flowtarget which needs analysis
                foreach (FlowTargetInfo flowTargetInfo in flowTargets)
                {
                    if (flowTargetInfo.NeedsAnalysis)
                    {
                        // The repository is looked up only so that its connection name can appear
                        // in a parse error message.
                        ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(flowTargetInfo.RepositoryURL);
                        if (ParseXmlAndGetData(flowTargetInfo.GetPrecondtionsXML(), flowTargetInfo, repo.ConnectionInfo.Name, flowTargetInfo.ProjectAreaName))
                        {
                            ProjectInfo[] projects = filesystem.ui.util.VisualStudioFlowTargetAnalyzerHelper.GetAffectedProjects(scmProvider, flowTargetInfo.GetChangeSets(), null);                        
                            StringBuilder affectedProject = new StringBuilder();
                            if (projects != null && projects.Length > 0)
                            {
                                foreach (ProjectInfo project in projects)
                                {
                                    // Paths from the build output are compared with each affected
                                    // project's UniqueName, and the display names of matching
                                    // projects are collected one per line.
                                    if (projectPathsWithErrors.Contains(project.UniqueName))
                                    {
                                        affectedProject.AppendLine(project.ProjectName);
                                    }
                                }
                                if (affectedProject.Length > 0)
                                {
                                    // Adds at most one advice per flow target, listing all of that
                                    // target's failing projects. Reason carries the description
                                    // read from the precondition XML.
                                    this.Advises.Add(new SubOperationData(string.Empty)
                                        {
                                            Severity = Severity.ERROR,
                                            Message = String.Format(FilesystemUIResources.CleanProjectsMsg),
                                            Problem = String.Format("{0}\n{1}\n", FilesystemUIResources.CleanProjectsErrorMsg, affectedProject.ToString()),
                                            Data = null,
                                            ID = WorkspaceAnalyzer.PRECONDITION_ID,
                                            Reason = flowTargetInfo.Description
                                        });
                                }
                            }
                        }
                    }
                }
            
            }            
            // Success is true exactly when this run added no advice.
            this.Success = this.Advises.Count == 0;
            return this.Success;                
        }
    }
}
