/*
 * Event data for a new advise: a string payload plus a list of actions, each pairing a title with
 * the AdviseAction value to run for it.
 */
using System;
using System.Collections.Generic;


namespace com.ibm.team.process.ui.teamadvisor.events
{
    public class AdviseActionEventArgs : EventArgs
    {
        public class ActionData
        {
            public String ActionTitle { get; private set; }
            public AdviseAction ActionMethod { get; private set; }

            public ActionData(String actionTitle, AdviseAction action)
            {
                this.ActionTitle = actionTitle;
                this.ActionMethod = action;
            }
        }

        public String Data { get; private set; }
        /// <summary>
        /// The list has a public setter, so a handler may replace it as well as add to it; the
        /// constructor starts it empty.
        /// </summary>
        public List<ActionData> ActionInfo { get; set; }


        public AdviseActionEventArgs(String data)
        {
            this.Data = data;

            // Right now, we see only one action provided by a problem.
            this.ActionInfo = new List<ActionData>(1);
        }
    }
}
