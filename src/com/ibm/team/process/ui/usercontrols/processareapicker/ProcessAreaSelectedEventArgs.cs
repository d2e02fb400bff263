/*
 * Carries the area chosen in the process area picker: the constructor that ran sets one property
 * and leaves the other null.
 */
using System;
using com.ibm.team.process.common;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    public class ProcessAreaSelectedEventArgs : EventArgs
    {
        public TeamAreaWorkingCopy TeamArea { get; private set; }
        public ProjectAreaWorkingCopy ProjectArea { get; private set; }

        /// <summary>
        /// These constructors are internal, so only this assembly can create these arguments.
        /// </summary>
        internal ProcessAreaSelectedEventArgs(TeamAreaWorkingCopy teamArea)
        {
            TeamArea = teamArea;
            ProjectArea = null;
        }

        internal ProcessAreaSelectedEventArgs(ProjectAreaWorkingCopy projectArea)
        {
            ProjectArea = projectArea;
            TeamArea = null;
        }
    }
}
