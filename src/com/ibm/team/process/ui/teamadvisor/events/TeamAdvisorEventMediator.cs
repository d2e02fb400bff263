/*
 * Provides one shared relay for two UI events, new advise actions and description link clicks.
 * Code raises them through OnNewActionAdvises and OnDescriptionLinkClick, which call each
 * subscriber in turn and log a warning through RTCTrace for any subscriber that throws, so one
 * failing handler does not stop the others.
 */
using System;

using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.teamadvisor.events
{
    public class TeamAdvisorEventMediator
    {
        private static TeamAdvisorEventMediator instance = null;
        private static object lockInstance = new object();

        // handle new advises
        public event EventHandler<AdviseActionEventArgs> NewActionAdvises;

        // for problems that assign a Link to a description string
        public event EventHandler<DescriptionLinkEventArgs> DescriptionLinkClick;

        private TeamAdvisorEventMediator() {}

        public static TeamAdvisorEventMediator DefaultInstance
        {
            get
            {
                // The lock covers both the null check and the creation, so concurrent first calls
                // still produce a single instance.
                lock(lockInstance)
                {
                    if(instance == null)
                    {
                        instance = new TeamAdvisorEventMediator();
                    }
                }
                return instance;
            }
        }

        public void OnNewActionAdvises(AdviseActionEventArgs args)
        {
            if (NewActionAdvises != null)
            {
                // Subscribers are invoked one by one from the invocation list instead of raising
                // the event directly; an exception from one handler is caught here and the
                // remaining handlers still run.
                foreach (Delegate del in NewActionAdvises.GetInvocationList())
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception exc)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "TeamAdvisorEventMediator::NewActionAdvises: " + exc.Message);
                    }
                }
            }
        }

        public void OnDescriptionLinkClick(DescriptionLinkEventArgs args)
        {
            if (DescriptionLinkClick != null)
            {
                foreach (Delegate del in DescriptionLinkClick.GetInvocationList())
                {
                    try
                    {
                        del.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception exc)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "TeamAdvisorEventMediator::OnDescriptionLinkClick: " + exc.Message);
                    }
                }
            }
        }
    }
}
