using System;
using com.ibm.team.foundation.notificationframework.view;

namespace com.ibm.team.foundation.notificationframework.alerts
{
    /// <summary>
    /// Singleton that keeps only the most recently shown AlertPopup.
    /// </summary>
    class InfoPopAnimator
    {
        #region singleton static
        private static InfoPopAnimator instance;
        #endregion

        #region attributes

        private AlertPopup notificationHandler;

        /// <summary>
        /// Indicates if the animation is running. It is set to true in Animate (delegating
        /// animation to the Display async queue) and false when close animation performed.
        /// </summary>
        public bool IsAnimationRunning { get; private set; }

        #endregion

        #region constructors and static methods
        public static InfoPopAnimator Instance
        {
            get {
                return instance ?? (instance = new InfoPopAnimator());
            }
        }

        private InfoPopAnimator()
        {
        }
        #endregion

        #region services

        /// <summary>
        /// This function request the animation of the popup alert to the display thread.
        /// The animation is displayed as a Toast (microsoft alert popup).
        /// 
        /// </summary>
        /// <param name="infoPop"></param>
        public void Animate(InfoPop infoPop)
        {
            // A popup without events is not shown, and IsAnimationRunning keeps its previous
            // value.
            if (infoPop.HasEvents)
            {
                // Set before the show is posted, so the manager does not start another popup in
                // the meantime. It is cleared only when the popup's Closed event fires.
                IsAnimationRunning = true;

                // DispatcherPriority.Send places the show ahead of other pending work on that
                // dispatcher.
                try
                {
                    /* infoPop will animate using its dispatcher (the current system dispatcher) */

                    ShowPopup sh = () =>
                        {
                            notificationHandler = new AlertPopup(infoPop);
                            notificationHandler.Closed += PopupClosed;
                        };

                    /* launch a popup */
                    infoPop.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, sh);
                }
                catch (Exception)
                {
                }
            }
        }

        private void PopupClosed(object sender, EventArgs e)
        {
            IsAnimationRunning = false;
        }

        /// <summary>
        /// This service performs the notificationHandler stop of the animation engine by calling another Display runnable
        /// closing the popup associated with the InfoPop provided.
        /// </summary>
        /// <param name="infoPop">the pop to be closed.</param>
        public void EndAnimate(InfoPop infoPop)
        {
            // Closes the most recently shown popup. The infoPop argument only supplies the
            // dispatcher to post on.
            if (notificationHandler != null && IsAnimationRunning)
            {
                /* the display executing this function is the same as on the Animate 
                 * function. */
                ClosePopup cp = () =>
                    {
                        notificationHandler.ClosePopup();
                    };
                        /* Closing the alert window 
                         */
                infoPop.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, cp);

            }
        }
        #endregion

        private delegate void ClosePopup();

        private delegate void ShowPopup();
    }
}
