/*
 * Collects expander sections from a set of provider delegates, running each one on the UI
 * dispatcher and appending whatever list it returns. Progress gets one unit per provider, and
 * cancellation is checked after each one. Any other failure is logged and skipped, so the
 * remaining providers still contribute.
 */
namespace com.ibm.team.foundation.ui
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows.Threading;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.resources;
    using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.RTC.NET.diagnostic;
    
    public class ExpanderChildrenComputer
    {
        public delegate List<AbstractExpanderItem> GetContributedSections(IProgressMonitor monitor);
        
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// Not read here; PopulateContributedSections takes its providers as an array.
        /// </summary>
        public event GetContributedSections ContributedSectionProviders;

        public ExpanderChildrenComputer(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public List<AbstractExpanderItem> PopulateContributedSections(Delegate[] delegates, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, UiUtilsResources.ExpanderChildrenComputer_Loading, delegates.Length);
            List<AbstractExpanderItem> newChildren = new List<AbstractExpanderItem>();
            foreach (var getContributedSections in delegates)
            {
                try
                {
                    // Invoke blocks until the provider has run on the dispatcher thread at
                    // DataBind priority. A result that is not a section list counts as nothing.
                    List<AbstractExpanderItem> contributedForProvider = dispatcher.Invoke(DispatcherPriority.DataBind, getContributedSections, new SubProgressMonitor(monitor, 1)) as List<AbstractExpanderItem>;
                    if (contributedForProvider != null)
                    {
                        newChildren.AddRange(contributedForProvider);
                    }
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                catch (Exception exception)
                {
                    // Exceptions thrown by the invoked delegate can arrive wrapped, so the inner
                    // one is examined.
                    if (exception is TargetInvocationException)
                    {
                        exception = exception.InnerException;
                    }
                    if (exception is OperationCanceledException)
                    {
                        // Cancellation ends the whole population instead of being logged.
                        throw;
                    }
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Exception thrown in ExpanderChildrenComputer:\n{0}", exception));
                }
            }
            return newChildren;
        }
    }
}
