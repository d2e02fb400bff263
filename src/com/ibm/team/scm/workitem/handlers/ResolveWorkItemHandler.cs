/*
 * Binds the ResolveWorkItem command to a ResolveWorkItemOperation built over a list of work item
 * wrappers. The command is enabled only when that list is non-empty and all of its entries report
 * the same repository URL.
 */
namespace com.ibm.team.scm.workitem.handlers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.scm.ui.operationparms;
    using com.ibm.team.scm.workitem.commands;
    using com.ibm.team.scm.workitem.operations;
    using com.ibm.team.scm.ui;
    using com.ibm.team.filesystem.common.wrappers;

    public class ResolveWorkItemHandler : OperationCommandHandler
    {
        /// <summary>
        /// The caller's list reference is kept, not copied, so later changes by the caller affect
        /// both enablement and the next operation.
        /// </summary>
        List<PcWorkItemWrapper> wrapperList;

        public ResolveWorkItemHandler(DependencyObject control, List<PcWorkItemWrapper> wrapperList)
            : base(control, ScmWorkItemCommands.ResolveWorkItem)
        {
            this.wrapperList = wrapperList;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResourceUtil.ResolveWorkItems; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUIResourceUtil.ProblemResolvingWorkItems; }
        }
         
        /// <summary>
        /// A new operation is built on each execution, using the list as it stands at that time.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new ResolveWorkItemOperation(this.wrapperList);
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // A null or empty selection disables the command.
            if (wrapperList == null || wrapperList.Count == 0)
            {
                return false;
            }

            // Check to ensure all selected work items are from the same repository.  Cannot resolve a work
            // item is out of the current repository context.
            if (wrapperList.Count > 1)
            {
                // The first wrapper's URL becomes the reference, and each later URL is compared to
                // it with a case-sensitive string Equals. Example: URLs X, X, Y fail at the third
                // entry. A single wrapper skips this check.
                string repoUrlStr = null;

                foreach (PcWorkItemWrapper wrapper in wrapperList)
                {
                    string w_repoUrlStr = wrapper.RepositoryURL;
                    if (repoUrlStr == null)
                    {
                        repoUrlStr = w_repoUrlStr;
                    }
                    else if (!repoUrlStr.Equals(w_repoUrlStr))
                    {
                        // work items must be resolved in batches for each repository they are associated with
                        return false;
                    }
                }
            }

            return true;
        }
    }

}
