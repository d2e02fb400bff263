/*
 * A single shared mediator through which team dashboard parts exchange events. Two section events
 * let contributors supply expander sections. Raising one of them passes the subscribed delegates
 * to an ExpanderChildrenComputer, which builds the item list, and an empty list is returned when
 * nothing is subscribed. Two project-area events are forwarded to each subscriber in turn, with
 * the mediator as the sender. A subscriber that throws is traced at Info level, and the remaining
 * subscribers still run.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.usercontrols.expander;

using System;
using System.Collections.Generic;
using com.ibm.team.process.common;
using RTCDiagnostic = com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.process.ui.teamdashboard.events
{
public class TeamDashboardEventMediator
{
private static TeamDashboardEventMediator instance = new TeamDashboardEventMediator();
public static TeamDashboardEventMediator Instance
{
get {
// The field initializer already sets the instance, so the ?? branch only runs if the field is
// null.
return instance??( instance = new TeamDashboardEventMediator());
}
}
private TeamDashboardEventMediator()
{
}
public event ExpanderChildrenComputer.GetContributedSections AddNewQuerySection;

public List<AbstractExpanderItem> RaiseAddNewQuerySectionEvent( ExpanderChildrenComputer sectionProvider, IProgressMonitor monitor)
{
    // Copying the event into a local keeps the null check and the invocation list on the same
    // delegate, even if handlers change in between.
    ExpanderChildrenComputer.GetContributedSections raiseEvent = AddNewQuerySection;
    if (raiseEvent != null)
    {
        Delegate[] invocationList = raiseEvent.GetInvocationList();
        // The raw handler list goes to the section provider, which decides how each handler is
        // called with the monitor and how their sections are collected.
        return sectionProvider.PopulateContributedSections(invocationList, monitor);
    }
    // With no subscribers, callers get an empty list rather than null.
    return new List<AbstractExpanderItem>();

}
public event ExpanderChildrenComputer.GetContributedSections AddNewEventSection;
public List<AbstractExpanderItem> RaiseAddNewEventSectionEvent(ExpanderChildrenComputer sectionProvider, IProgressMonitor monitor)
{
        ExpanderChildrenComputer.GetContributedSections raiseEvent = AddNewEventSection;
        if (raiseEvent != null)
        {
            Delegate[] invocationList = raiseEvent.GetInvocationList();
            return sectionProvider.PopulateContributedSections(invocationList, monitor);
        }
        return new List<AbstractExpanderItem>();
}
public event EventHandler<TeamDashboardProjectAreaSelectionChangedEventArgs> ProjectAreaforUnconfiguredSectionChanged;
public event EventHandler<EventArgs> TeamDashboardProjectAreaStatusChanged;

public void OnTeamDashBoardProjectAreasChanged(object sender, EventArgs args)
{

    if (TeamDashboardProjectAreaStatusChanged != null)
    {
        Delegate[] invocationList = TeamDashboardProjectAreaStatusChanged.GetInvocationList();

        // Handlers are invoked one by one instead of through the multicast delegate, so one
        // failure does not stop the rest.
        foreach (Delegate invoker in invocationList)
        {
            try
            {
                // DynamicInvoke wraps a handler's exception in a TargetInvocationException, which
                // is caught below. The mediator, not the original sender, is passed as the sender.
                invoker.DynamicInvoke(this, args);
            }
            catch (Exception ex)
            {
                RTCDiagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Info,
                    "TeamDashboard:OnTeamDashBoardProjectAreasChanged: Error invoking event : :" + ex);
            }
        }
    }

}
public void OnUnConfiguredSectionProjectAreasChange(object sender, TeamDashboardProjectAreaSelectionChangedEventArgs args)
{

    if (ProjectAreaforUnconfiguredSectionChanged != null)
    {
        Delegate[] invocationList = ProjectAreaforUnconfiguredSectionChanged.GetInvocationList();

        foreach (Delegate invoker in invocationList)
        {
            try
            {
                // The project-area list reaches handlers through args unchanged.
                invoker.DynamicInvoke(this, args);
            }
            catch (Exception ex)
            {
                RTCDiagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Info,
                    "TeamDashboard:OnUnCnfiguredSectionProjectAreasChange: Error invoking event : :" + ex);
            }
        }
    }

}
}
public class TeamDashboardProjectAreaSelectionChangedEventArgs : EventArgs
{
    /// <summary>
    /// The list is stored as passed, so handlers see any later changes the caller makes to it.
    /// </summary>
    public List<ProjectAreaWorkingCopy> ProjectAreas { get; private set; }


    public TeamDashboardProjectAreaSelectionChangedEventArgs(List<ProjectAreaWorkingCopy> projectAreas) 
    {
        this.ProjectAreas = projectAreas;
    }
}
}
