/*
 * Holds what a graphical baseline view needs: a component id, one or more context ids, a display
 * label and the team repository. It is built either from those values directly or by parsing a
 * graphical baseline URL. The URL constructor relies on GraphicalBaselineUtil to extract the ids,
 * and finds the repository from the URL prefix.
 */
using System.Collections.Generic;

using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;

using com.ibm.team.process.common;
using System;
using com.ibm.team.process.client;

namespace com.ibm.team.scm.ui.graphicalbaseline
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class GraphicalBaselineInput : ScriptingMediatorInput
    {
#pragma warning disable 1591   // Disable Warning CS1591 - missing documentation compiler warning

        public List<string> ContextIds { get; private set; }
        public string Url { get; private set; }

        public GraphicalBaselineInput(string componentId, string contextId, string componentName, ITeamRepository repository) : base(repository)
        {
            this.ContextIds = new List<string>();
            this.ContextIds.Add(contextId);
            this.ComponentId = componentId;
            this.Label = componentName;
        }

        /// <summary>
        /// The caller's list is stored by reference, not copied, so later changes to it show
        /// through ContextIds.
        /// </summary>
        public GraphicalBaselineInput(string componentId, List<String> contextIds, string componentName, ITeamRepository repository) : base(repository)
        {
            this.ContextIds = contextIds;
            this.ComponentId = componentId;
            this.Label = componentName;
        }

        /// <summary>
        /// Only this constructor sets Url; the other two leave it null.
        /// </summary>
        public GraphicalBaselineInput(string componentName, string url)
        {
            this.Url = url;
            // The repository URI is everything before "ShowGraphicalBaselines"; if that text is
            // absent, IndexOf gives -1 and Substring throws ArgumentOutOfRangeException.
            string repositoryURI = url.Substring(0,url.IndexOf("ShowGraphicalBaselines"));
            ComponentId = GraphicalBaselineUtil.GetComponentId(url);
            ContextIds = GraphicalBaselineUtil.GetContextIds(url);

            this.Label = componentName;
            this.Repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);

        }

#pragma warning restore 1591
    }
}
