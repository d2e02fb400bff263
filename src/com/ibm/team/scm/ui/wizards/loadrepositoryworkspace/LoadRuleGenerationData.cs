/*
 * Prepares load rule files for a sandbox: one LoadRuleFile per loaded workspace, named from the
 * sandbox's file name, a running index and the ".loadrule" extension. Initialize must run before
 * UpdateLoadRuleContent, since it creates the list that the content is written into. Contents are
 * matched to files by position.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.load;
using com.ibm.team.foundation.core.io;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    public class LoadRuleGenerationData
    {
        public List<LoadRuleFile> LoadRuleFiles { get; private set; }
        public string DestinationFolder { get; set; }

        private readonly SandboxWorkingCopy sandbox;
        public string SandboxPath { get { return sandbox.DisplayName; } }

        private const string DEFAULT_LOADRULE_EXTENSION = ".loadrule";

        public LoadRuleGenerationData(SandboxWorkingCopy sandboxWorkingCopy)
        {
            this.sandbox = sandboxWorkingCopy;
        }

        public void Initialize()
        {
            // The default destination is the user's local application data folder.
            this.DestinationFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            string sandboxPath = ResilientPath.GetFileName(SandboxPath);

            List<WorkspaceWrapper> loadedWorkspaces = SyncCache.Instance.GetLoadedWorkspaces();

            this.LoadRuleFiles = new List<LoadRuleFile>(loadedWorkspaces.Count);
            int index = 1;
            foreach (WorkspaceWrapper workspace in loadedWorkspaces)
            {
                // Names are numbered from 1 in workspace order, e.g. a sandbox name "sb" with two
                // workspaces gives "sb1.loadrule" and "sb2.loadrule".
                this.LoadRuleFiles.Add(new LoadRuleFile(sandboxPath + index++ + DEFAULT_LOADRULE_EXTENSION, workspace.Name));
            }
        }

        /// <summary>
        /// The i-th rule is written to the i-th file; null input changes nothing, extra rules past
        /// the last file are ignored, and files without a matching rule keep their content.
        /// </summary>
        public void UpdateLoadRuleContent(SandboxLoadRuleDTO[] loadRuleDtos)
        {
            int index = 0;
            if (loadRuleDtos != null)
            {
                foreach (SandboxLoadRuleDTO loadRuleDto in loadRuleDtos)
                {
                    this.LoadRuleFiles[index++].Content = loadRuleDto.Rule;
                    if (index == this.LoadRuleFiles.Count)
                    {
                        break;
                    }
                }
            }
        }
    }

    public class LoadRuleFile
    {
        public string Filename { get; set; }
        public string Directory { get; set; }
        public string Content { get; set; }

        private readonly string workspaceName;

        /// <summary>
        /// Shows the file name, two spaces, then the workspace detail text formatted with the
        /// workspace name.
        /// </summary>
        public string DisplayName { get { return this.Filename + "  " + String.Format(SCMUILibraryResources.Load_Rule_File_Workspace_Detail, this.workspaceName); } }

        public LoadRuleFile(string fileName, string workspaceName)
        {
            this.Filename = fileName;
            this.workspaceName = workspaceName;
        }
    }
}
