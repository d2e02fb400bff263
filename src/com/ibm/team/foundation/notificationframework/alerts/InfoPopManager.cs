using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.notificationframework.alerts
{
    /// <summary>
    /// Singleton that owns the popup queue. It drives each popup through its states on a timed
    /// pass, rescheduled every DISPATCH_INTERVAL ms while the queue holds popups.
    /// </summary>
    class InfoPopManager
    {
        /* flag controlling how alerts are stacked, triggering displayrunner reschedule  */
        private const bool STACK_ALERTS = true;

        /* flag controlling how alerts are stacked every alerts are stacked forcing a display runner rechedule
         * each time an alert is added */
        private const bool STACK_EVERY_ALERT = true;

        /* flag controlling how animation occurs */
        private const bool ANIMATE = true;

        /* delay in millis for each popup alert refreshing */
        private const int DISPATCH_INTERVAL = 220;

        private InfoPopAnimator fAnimator;
        private List<InfoPop> fPopupQueue;
        private OperationRunner<List<InfoPop>, object>
                runner;
        
        /// <summary>
        /// Indicates if the alert manager is disabled (no alert displayed): the user turned
        /// notifications off in the general options.
        /// </summary>
        public bool Stopped
        {
            get { return !ClientEnvironment.CurrentPreferenceProvider.EnableNotification; }
        }
        
        

        private static InfoPopManager instance;

        public static InfoPopManager Instance
        {
            get {
                return instance ?? (instance = new InfoPopManager());
            }
        }

        private InfoPopManager()
        {
            Init();
        }

        private void Init()
        {
            fPopupQueue = new List<InfoPop>();
            fAnimator = InfoPopAnimator.Instance;
            InitRunner();
            // The first pass is scheduled as soon as the manager exists.
            SchedulePopupDisplay(DISPATCH_INTERVAL);
        }

        private void InitRunner()
        {
            runner = new OperationRunner<List<InfoPop>, object>(new HiddenProgressViewer());
        }
        
       
        private object DisplayRunner( ICollection<InfoPop> popupQueue, IProgressMonitor monitor)
        {
            // While the mouse is over any popup, the whole pass is skipped. No popup opens, closes
            // or times out until the mouse leaves.
            if (!IsMouseInAnyPopup())
            {
                for (int i = 0; i < popupQueue.Count; i++)
                {
                    // The runner is scheduled with fPopupQueue itself, so this indexes the same
                    // list as the parameter.
                    InfoPop infoPop = this.fPopupQueue[i];
                    if (null == infoPop)
                        continue;

                    switch (infoPop.State)
                    {
                        // Removal happens one pass after the close was requested, which gives the
                        // close animation time to start.
                        case InfoPop.STATE_DISPOSED:
                        {
                            lock (this.fPopupQueue)
                            {
                                fPopupQueue.Remove(infoPop);
                                // The next popup moved to index i: look at it in this pass.
                                i--;
                                continue;
                            }
                        }
                        // States advance REQUEST_OPEN(0) to OPEN(1) to REQUEST_DISPOSE(2) to
                        // DISPOSED(3), and the popup is then removed.
                        case InfoPop.STATE_REQUEST_DISPOSE:
                        {
                            /* if the InfoPop should be disposed, the animation is reversed. At the end of the animation 
                             the AlertPopup is set to null and the fState is set to DISPOSED.
                             In the next run of the displayRunner the state DISPOSED will be processed.
                             */
                            fAnimator.EndAnimate(infoPop);
                            infoPop.State = InfoPop.STATE_DISPOSED;
                            break;
                        }
                        case InfoPop.STATE_REQUEST_OPEN:
                        {
                            // Only one popup animates at a time. This one stays in REQUEST_OPEN
                            // and is retried on a later pass.
                            if (fAnimator.IsAnimationRunning)
                                break;
                            fAnimator.Animate(infoPop);
                            infoPop.State = InfoPop.STATE_OPEN;
                            // Starts the auto-close clock.
                            infoPop.VisibleSince = DateTime.Now;
                            break;
                        }
                        case InfoPop.STATE_OPEN:
                        {
                            // Sticky popups, a timeout of -1, and hovered popups never close on
                            // their own.
                            if (!infoPop.Sticky
                                && infoPop.AutoCloseTimeout != -1
                                && !infoPop.MouseInPopup)
                            {
                                // Example: an info popup shown at time T with a 5000 ms timeout is
                                // flagged on the first pass after T + 5000 ms. Because passes run
                                // every 220 ms, it can close up to about 220 ms late.
                                DateTime now = DateTime.Now;
                                if (now.CompareTo(
                                    infoPop.VisibleSince.AddMilliseconds(infoPop.AutoCloseTimeout)) > 0)
                                {
                                    infoPop.State = InfoPop.STATE_REQUEST_DISPOSE;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reschedules the display runner while popups are still queued.
        /// </summary>
        /// <param name="popupQueue"></param>
        /// <param name="result"></param>
        /// <param name="isCancelled"></param>
        /// <param name="error"></param>
        private void DisplayRunnerCompleted( ICollection<InfoPop> popupQueue, object result, bool isCancelled, Exception error)
        {
            // Rescheduling stops when the pass was cancelled or the queue is empty. RequestOpen
            // restarts it.
            if (!isCancelled && this.fPopupQueue.Count > 0)
            {
                SchedulePopupDisplay(DISPATCH_INTERVAL);
            }
        }

        /// <summary>
        /// Schedules the display runner on the popup queue after the given delay.
        /// </summary>
        /// <param name="timeInMillis"></param>
        private void SchedulePopupDisplay(int timeInMillis)
        {
            if (runner == null)
            {
                InitRunner();
            }

            /* only one runner at the time acting on the InfoPop List */
            if (runner.CanCancel)
            {
                // Cancels the pending pass so only one runner acts on the queue at a time.
                runner.Cancel();
            }

            this.runner.Schedule(timeInMillis, DisplayRunner, this.fPopupQueue, DisplayRunnerCompleted);
        }

        private bool IsMouseInAnyPopup()
        {
            for (int i = 0; i < fPopupQueue.Count; i++)
            {
                InfoPop infoPop = this.fPopupQueue[i];
                if (infoPop.MouseInPopup)
                {
                    return true;
                }
            }
            return false;
        }

        public void Open(InfoPop infoPop)
        {
            RequestOpen(infoPop);
        }

        /// <summary>
        /// The state is reset before the stacking check, so a queued popup always starts as a
        /// request to open.
        /// </summary>
        private void RequestOpen(InfoPop infoPop)
        {
            /* reset Infopop to state open */
            infoPop.State = InfoPop.STATE_REQUEST_OPEN;

            /* This system (alert manager singleton) checks if the info pop should be stacked to an existing alert
             * if so add the event to the popup event list. 
             * if not, add this infopop to the queue.
             * needs to be sync */
            lock (this.fPopupQueue)
            {
                // Any popup that is not disposed absorbs the new event. The new InfoPop object is
                // then dropped, so the queue holds at most one live popup.
                foreach (InfoPop fPopup in fPopupQueue)
                {
                    /* only test popup not deleted */
                    if (fPopup.State == InfoPop.STATE_DISPOSED)
                    {
                        continue;
                    }

                    fPopup.AddEvent(infoPop.Event);
                    // Delegate to the update thread
                    return;
                }
                // Queue the popup
                // now add container to queue and schedule it, recovering the scheduling thread.
                if (fPopupQueue.Count == 0)
                {
                    /* there is possibility no thread is running. We need to ensure the queue is not empty
                     * in case display thread has stopped running. */
                    SchedulePopupDisplay(DISPATCH_INTERVAL);
                    
                }

                // ensure distinctiveness between existing popup infos
                if (!fPopupQueue.Contains(infoPop))
                {
                    // The pass scheduled above runs after the delay, so this Add, done under the
                    // same lock, is already visible to it.
                    fPopupQueue.Add(infoPop);
                }
            }
        }

    }
}
