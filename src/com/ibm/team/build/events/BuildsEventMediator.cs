/*
 * Acts as the single, process-wide event hub for the build UI: components subscribe to its events,
 * and others raise them through the Raise methods. Each Raise method calls every subscribed
 * handler separately through DynamicInvoke. It catches and traces any exception, so one failing
 * handler does not stop the rest. The build result update event traces failures as warnings, while
 * the other events go through CallDelegates, which traces them as errors.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;

namespace com.ibm.team.build.events
{
    public sealed class BuildsEventMediator
    {
        /// <summary>
        /// Guards the lazy creation in DefaultInstance, so that two threads reading it for the
        /// first time cannot each create an instance.
        /// </summary>
        private static readonly object lockInstance = new object();
        private static BuildsEventMediator instance = null;

        private BuildsEventMediator()
        {
        }

        public static BuildsEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new BuildsEventMediator();
                    }
                }
                return instance;
            }
        }

        #region BuildResult Update
        public event EventHandler<BuildResultUpdateEventArgument> UpdateBuildResult;

        public void RaiseResultUpdateEvent(object sender, BuildResultUpdateEventArgument argument)
        {
            if (UpdateBuildResult != null)
            {
                // The invocation list is an array taken at this moment, so handlers added or
                // removed while it runs do not change this pass.
                foreach (Delegate d in UpdateBuildResult.GetInvocationList())
                {
                    try
                    {
                        d.DynamicInvoke(new object[] { sender, argument });
                    }
                    catch (Exception ex)
                    {
                        // Failures are only traced, and the loop goes on with the next handler.
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to Build Update Event : " + ex.Message);
                    }
                }
            }
        }
        #endregion

        #region AssociateWorkItem
        /// <summary>
        /// Both this event and AssociatedWorkItemEvent use BuildResultEditorClickEventArgs, but
        /// they have separate subscriber lists.
        /// </summary>
        public event EventHandler<BuildResultEditorClickEventArgs> AssociateWorkItemClickEvent;
        public void RaiseAssociateWorkItemClickEvent(object sender, BuildResultEditorClickEventArgs args)
        {
            if (AssociateWorkItemClickEvent != null)
            {
                CallDelegates(AssociateWorkItemClickEvent.GetInvocationList(), sender, args, "Error in sending AssociateWorkItem Click event  : ");
            }
        }

        public event EventHandler<BuildResultEditorClickEventArgs> AssociatedWorkItemEvent;
        public void RaiseAssociatedWorkItemEvent(object sender, BuildResultEditorClickEventArgs args)
        {
            if (AssociatedWorkItemEvent != null)
            {
                CallDelegates(AssociatedWorkItemEvent.GetInvocationList(), sender, args, "Error in sending AssociatedWorkItem  : ");
            }
        }

        #endregion

        #region Request Contribution
        public event EventHandler<RequestBuildContributionEventArgs> RequestBuildContributionEvent;

        public void RaiseBuildRequestContributionEvent(object sender, RequestBuildContributionEventArgs args)
        {
            if (RequestBuildContributionEvent != null)
            {
                CallDelegates(RequestBuildContributionEvent.GetInvocationList(), sender, args, "Error sending RequestContributionEvent : ");
            }
        }
        #endregion

        #region Associated With Text
        public event EventHandler<CreateAssociateWorkItemWithTextEventArgs> CreateAssociateWorkItemWithTextEvent;
        public void RaiseCreateAssociateWorkItemWithTextEvent(object sender, CreateAssociateWorkItemWithTextEventArgs args)
        {
            if (CreateAssociateWorkItemWithTextEvent != null)
            {
                CallDelegates(CreateAssociateWorkItemWithTextEvent.GetInvocationList(), sender, args, "Error sending AssociateWorkItemWithText : ");
            }
        }
        #endregion

        #region MoveBuildDefinition
        public event EventHandler<BuildArtifactTreeItemMoveArgs> MoveBuildDefinitionEvent;
        public void RaiseMoveBuildDefinitionEvent(object sender, BuildArtifactTreeItemMoveArgs args)
        {
            if (MoveBuildDefinitionEvent != null)
            {
                CallDelegates(MoveBuildDefinitionEvent.GetInvocationList(), sender, args, "Error sending move build definition event : ");
            }
        }
        #endregion

        /// <summary>
        /// A null array returns without doing anything. Each handler gets the same sender and args,
        /// and a failure is traced as errMsg followed by the exception message before the loop
        /// continues.
        /// </summary>
        public void CallDelegates(Delegate[] delegates, object sender, EventArgs args, string errMsg)
        {
            if (delegates == null)
            {
                return;
            }
            foreach (Delegate d in delegates)
            {
                try
                {
                    d.DynamicInvoke(new object[] { sender, args });
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, errMsg + ex.Message);
                }
            }
        }
    }
}
