#region using

using System;

#endregion

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Maps its own total work onto a fixed number of ticks of the parent monitor.
    /// </summary>
    public class SubProgressMonitor : IProgressMonitor
    {
        /// <summary>
        /// Creates a sub progress monitor that will consume ticks from the
        /// given monitor. 
        /// </summary>
        /// <param name="monitor">The parent progress monitor</param>
        /// <param name="ticks">The total number of steps to complete in the parent
        /// progress monitor</param>
        public SubProgressMonitor(IProgressMonitor monitor, int ticks)
        {
            if (monitor == null)
            {
                throw new ArgumentNullException("Parent monitor must not be null");
            }
            parentMonitor = monitor;
            // Negative ticks are treated as zero, so this monitor then reports no progress to the
            // parent.
            parentTicks = ticks > 0 ? ticks : 0;
        }

        /// <summary>
        /// Tells this progress monitor that some work is starting to be done.<br>
        /// A SubProgressMonitor can only support one JobInfo or Task at any given time.<br>
        /// Therefore, only the first call to BeginWork is passed on to the parent monitor.
        /// Recursive calls are ignored.<br>
        /// This method must be called before the other IProgressMonitor APIs.
        /// </summary>
        /// <param name="taskName">the name (or description) of the JobInfo or Task</param>
        /// <param name="totalWork">the total amount of work to be done</param>
        public void BeginWork(string taskName, int totalWork)
        {
            nestedBeginTasks++;
            // Only the outermost BeginWork sets the scale; nested calls just count depth so Done
            // can match them.
            if (nestedBeginTasks > 1) return;

            // Scale is parent ticks per unit of own work: 10 parent ticks over 40 units gives 0.25
            // each; zero or negative total gives zero.
            scale = totalWork <= 0 ? 0 : (double) parentTicks/totalWork;
            if (!String.IsNullOrEmpty(taskName))
            {
                Subtask = taskName;
            }
        }

        /// <summary>
        /// Sets the Subtask name. Description of a subtask is
        /// irrelevant to a SubProgressMonitor.
        /// </summary>
        public string Subtask
        {
            set
            {
                if (value == null)
                {
                    return;
                }
                hasSubTask = true;
                parentMonitor.Subtask = value;
            }
        }

        /// <summary>
        /// Consumes work from the parent monitor. Work consumed is proportional to the
        /// total work of this progress monitor and that of the parent progress monitor
        /// </summary>
        /// <param name="work"></param>
        public void Worked(int work)
        {
            InternalWorked(work);
        }

        /// <summary>
        /// Consumes work from the parent monitor. Work consumed is proportional to the
        /// total work of this progress monitor and that of the parent progress monitor
        /// </summary>
        /// <param name="work">Work completed so far</param>
        public void InternalWorked(double work)
        {
            // Stops once the parent ticks are used up, and ignores work when no BeginWork or a
            // nested one is active.
            if (sentToParent >= parentTicks || nestedBeginTasks != 1) return;

            double parentWork = work > 0 ? scale*work : 0;
            parentMonitor.InternalWorked(parentWork);
            sentToParent += parentWork;
        }

        /// <summary>
        /// Notifies that this progress monitor is done. Any ticks not yet
        /// consumed are consumed from the parent monitor.
        /// </summary>
        public void Done()
        {
            // Only the Done matching the first BeginWork finishes; extra calls with no open
            // BeginWork are ignored.
            if (nestedBeginTasks == 0 || --nestedBeginTasks > 0) return;

            // Any remaining ticks are sent so the parent always advances by the full share: 6 of
            // 10 sent gives 4 more.
            double diff = parentTicks - sentToParent;
            if (diff > 0)
            {
                parentMonitor.InternalWorked(diff);
            }
            //Reducing level of job by reverting the subtask to empty after Done() is invoked.
            if (hasSubTask == true)
            {
                // Clears the subtask this monitor set so the parent's label does not keep showing
                // finished work.
                parentMonitor.Subtask = System.String.Empty;
            }
            sentToParent = 0;
        }

        /// <summary>
        /// Checks whether a cancel has been requested.
        /// </summary>
        /// <returns>a boolean indicating whether cancel has been requested</returns>
        public bool Canceled
        {
            get { return parentMonitor.Canceled; }
        }

        /// <summary>
        /// Returns the parent progress monitor.
        /// </summary>
        /// <returns>the parent progress monitor</returns>
        public IProgressMonitor ParentMonitor
        {
            get { return parentMonitor; }
        }

        #region Attributes

        private readonly IProgressMonitor parentMonitor;
        private readonly int parentTicks;
        private int nestedBeginTasks;
        private double scale;
        private double sentToParent;
        private bool hasSubTask;

        #endregion
    }
}
