using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.processadvise;
using com.ibm.team.foundation.core.events;

namespace com.ibm.team.foundation.ui.util
{
    /// <summary>
    /// Handles advises. Advises are given in response to something the users
    /// is attempting, for example if they are not authorized we would
    /// display this using advises. This utility is for display advises, and
    /// handling single advises, and it attempts to handle the case where
    /// a user of RTC.NET has already displayed an advise and other code
    /// tries to display another. The hope is that these functions are used
    /// rather than directly displaying advises.
    /// </summary>
    public class AdviseUtil
    {
        /// <summary>
        /// A single static lock serializes advice handling, so only one advice dialog is shown at a
        /// time from this path.
        /// </summary>
        private static object lockinstance = new object();

        /// <summary>
        /// This method can be used when handling operation advices used in response to
        /// an operation. If an advise was sent, it gives all listeners an opportunity to
        /// clean up.
        /// </summary>
        /// <param name="parentWindow">The parent of this dialog</param>
        /// <param name="dialogTitle">The title of this dialog</param>
        /// <param name="operation">The operation that the user was attempting that eventually
        /// gave back the advise.</param>
        /// <param name="data">The advise returned by the operation that was attempted</param>
        public static void ShowAdvise(DependencyObject parentWindow,
                                           string dialogTitle,
                                          AbstractOperation operation,
                                          OperationData[] data)
        {
            // The lock is held while the modal dialog is open. Other threads calling ShowAdvise
            // block until the user closes it.
            lock (lockinstance)
            {
                //New Advice Handling
                bool bNewAdviceHandled = false;
                // With no operation, registered advice listeners are skipped and handling falls
                // through to the core events mediator.
                if(operation != null)
                {
                    bNewAdviceHandled = AdviseManagerRegistry.DefaultInstance.NotifyListenersForNewAdvice(operation, data);
                }                

                // The error dialog is only a fallback. It is shown when neither the advice
                // listeners nor the core events mediator handled the data.
                if (bNewAdviceHandled == false)
                {
                    //Core Event Handling
                    if (CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(data, false))
                    {
                        //The CoreEventsMediator handled the advise either the way it is a None or Client Advise. 
                        return;
                    }

                    // The dialog is modal, so this call returns only after the user dismisses it.
                    WPFUtil.ShowModalDialog(new ErrorDialogForAdvises(parentWindow, dialogTitle, data));

                }

            }
        }

        /// <summary>
        /// This is an overload of
        /// <code>ShowAdvise(DependencyObject, string, AbstractOperation, OperationData[])</code>, 
        /// however, in this
        /// case there is no Operation, and cleanup is not done (finishAdvice from the
        /// AbstractOperation).
        /// </summary>
        /// <param name="parentWindow">The parent of this dialog</param>
        /// <param name="dialogTitle">The title of this dialog</param>
        /// <param name="data">The advise returned by the operation that was attempted</param>
        public static void ShowAdvise(DependencyObject parentWindow,
                                          string dialogTitle,
                                          OperationData[] data)
        {
            // Passing a null operation skips the listener notification step.
            ShowAdvise(parentWindow, dialogTitle, null, data);
        }

        /// <summary>
        /// Finish Advice will gives all listeners an opportunity to clean up.
        /// </summary>
        /// <param name="operation">The operation that the user was attempting that eventually
        /// gave back the advise.</param>
        public static void CleanupAdvice(AbstractOperation operation)
        {
            // A null operation is ignored. Otherwise the listeners are notified that the operation
            // succeeded.
            if (operation != null)
            {
                AdviseManagerRegistry.DefaultInstance.NotifyListenersForOperationSuccess(operation);
            }
        }
    }

    

}
