/*
 * Removes the given change-request links from the change sets in a list. For each link it first
 * tries to drop the back link on the linked item, then removes the link through FilesystemClient.
 * Links are matched against each change set's existing links by equal TargetComment and TargetUri.
 * The removedLinks field records links already handled, so each is processed at most once across
 * all change sets and across repeated Run calls on the same instance.
 */
namespace com.ibm.team.filesystem.client.operations
{
    using com.ibm.team.foundation.core.operationrunner;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.foundation.core.wrappers;
    using com.ibm.team.repository.common;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.filesystem.common.wrappers;
    using com.ibm.team.filesystem.client.rest.parameters;
    using com.ibm.team.filesystem.rest.client.resource;
    using com.ibm.team.filesystem.service.rest;
    using com.ibm.team.filesystem.rest.client.locks;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.filesystem.common.exceptions;
    using com.ibm.team.RTC.NET.diagnostic;
    using System.Diagnostics;
    using com.ibm.team.filesystem.client.resources;
    using com.ibm.team.filesystem.rest.client.core;
    using System.Web;
    using com.ibm.team.scm.rich.rest.dto;
    using System.Windows;

    public class RemoveChangeRequestOperation : AbstractOperation
    {
        ScmChangeSetList changeSetInfo;
        List<ScmOslcLink> linksToRemove;
        string repoURL;
        string message;
        DependencyObject parentControl;
        /// <summary>
        /// Passed unchanged to ChangeRequestUtils.TryRemoveBackLink; it is empty by default and may
        /// be set before Run.
        /// </summary>
        public string Suffix { get; set; }

        /// <summary>
        /// Holds links already removed. It is checked with List.Contains, so matching uses
        /// ScmOslcLink's equality, and it is never cleared.
        /// </summary>
        List<ScmOslcLink> removedLinks = new List<ScmOslcLink>();

        public RemoveChangeRequestOperation(DependencyObject parentControl, ScmChangeSetList changeSetInfo, List<ScmOslcLink> linksToRemove, string repoURL, string message)
        {
            this.changeSetInfo = changeSetInfo;
            this.linksToRemove = linksToRemove;
            this.repoURL = repoURL;
            this.message = message;
            this.parentControl = parentControl;
            this.Suffix = string.Empty;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // 200 units in total; each removal uses 10, 5 for the server call and 5 after it.
            monitor = ProgressMonitorUtil.BeginWork(monitor, message, 200);
            try
            {
                // If either input is null, nothing is removed and Run still returns true.
                if (changeSetInfo != null && linksToRemove != null)
                {
                    foreach (ScmChangeSet changeSet in changeSetInfo.ChangeSets)
                    {
                        // check each ChangeSets OSLC links
                        if (changeSet.OslcLinks != null)
                        {
                            foreach (ScmOslcLink existingLink in changeSet.OslcLinks)
                            {
                                foreach (ScmOslcLink linkToRemove in linksToRemove)
                                {

                                    if (existingLink.TargetComment.Equals(linkToRemove.TargetComment) && existingLink.TargetUri.Equals(linkToRemove.TargetUri))
                                    {
                                        // Once a link has been removed from one change set, later
                                        // change sets carrying the same link are skipped for it.
                                        if(!removedLinks.Contains(linkToRemove))
                                        {
                                            try
                                            {
                                                ChangeRequestUtils.TryRemoveBackLink(parentControl, repoURL, linkToRemove.TargetUri, changeSet.ItemId, this.Suffix);
                                            }
                                            catch (OslcLoginFailedException ex)
                                            {
                                                throw ex;
                                            }
                                            catch (Exception ex)
                                            {
                                                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, ex);
                                                //don't stop optional back linking attempt
                                            }

                                            // Runs whether or not the back-link removal succeeded.
                                            FilesystemClient.DefaultInstance.RemoveChangeRequest(repoURL, changeSet.ItemId, null, linkToRemove.TargetUri, true, new SubProgressMonitor(monitor, 5));
                                            removedLinks.Add(linkToRemove);
                                            monitor.Worked(5);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // True whenever no exception escapes, whether or not any link matched.
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
