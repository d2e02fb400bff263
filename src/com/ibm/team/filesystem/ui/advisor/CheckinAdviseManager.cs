/*
 * Keeps the process advisor's shared advice list current for check-in operations. New advice from
 * a check-in is wrapped with that operation as context and replaces earlier advice tied to an
 * equal check-in. A successful check-in clears advice tied to an equal check-in or to one it is a
 * superset of. Both paths rebuild the full list from ProcessAdvisor.GetOperationsList and publish
 * it through CoreEventsMediator.OnNewOperationAdvise, passing false for new advice and true on
 * success.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.processadvise;
using com.ibm.team.process.ui.teamadvisor.util;

namespace com.ibm.team.filesystem.ui.advisor {
    public class CheckinAdviseManager : IAdviseManager {
        /// <summary>
        /// Created on the first read of DefaultInstance; the private constructor prevents any other
        /// instance.
        /// </summary>
        private static CheckinAdviseManager instance = null;

        public static CheckinAdviseManager DefaultInstance {
            get {
                if (instance == null) {
                    instance = new CheckinAdviseManager();
                }

                return instance;
            }
        }

        private CheckinAdviseManager() {
        }

        #region IAdviseManager Members
        /// <summary>
        /// Accepts CheckInOperation and any subclass of it.
        /// </summary>
        public bool CanHandle(AbstractOperation operation) {
            return operation is CheckInOperation;
        }

        /// <summary>
        /// A new advice is generated, so remove the old one
        /// </summary>
        /// <param name="currentOperation"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool HandleNewAdvice(AbstractOperation currentOperation, OperationData[] data) {

            // Both lists are sized to the number of incoming entries, so a null data array throws
            // here.
            List<OperationData> newAdvisorOps = new List<OperationData>(data.Length);
            List<OperationData> oldAdvisorOps = new List<OperationData>(data.Length);

            foreach (OperationData od in data) {
                // Wrapping stores the operation as context, which later calls match against when
                // replacing or clearing this advice.
                newAdvisorOps.Add(new OperationDataWithContext(od, currentOperation));
            }

            IEnumerable<OperationData> advisorOps = ProcessAdvisor.DefaultInstance.GetOperationsList();

            foreach (OperationData od in advisorOps) {
                // Entries without a check-in context, such as advice from other managers, are
                // never marked old and so stay in the list.
                if (IsAdviceForCheckinOp(od)) {
                    CheckInOperation entity = (od as OperationDataWithContext).OperationContext as CheckInOperation;

                    // Matching uses CheckInOperation.IsEqual. If the current operation is not a
                    // check-in, nothing matches and nothing is replaced.
                    if (IsSameOperation(currentOperation, entity)) {
                        oldAdvisorOps.Add(od);
                    }
                }
            }

            // New advice goes first, followed by every current entry not marked old. With the list
            // [A for op1, B for op2] and new advice C from an operation equal to op1, the result
            // is [C, B].
            List<OperationData> result = new List<OperationData>();
            result.AddRange(newAdvisorOps);

            foreach (OperationData od in advisorOps) {
                if (!oldAdvisorOps.Contains(od)) {
                    result.Add(od);
                }
            }

            // Publishes the whole rebuilt list with the flag set to false; the success path passes
            // true instead.
            return CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(result.ToArray(), false);
        }

        /// <summary>
        /// If an advice was found for the same or superset operation, remove it
        /// </summary>
        /// <param name="successOperation"></param>
        /// <returns></returns>
        public bool HandleOperationSuccess(AbstractOperation successOperation) {

            IEnumerable<OperationData> advisorOps = ProcessAdvisor.DefaultInstance.GetOperationsList();
            List<OperationData> itemsFound = new List<OperationData>();

            foreach (OperationData od in advisorOps) {
                if (IsAdviceForCheckinOp(od)) {
                    CheckInOperation entity = (od as OperationDataWithContext).OperationContext as CheckInOperation;

                    // Also clears advice whose operation the successful one is a superset of, as
                    // decided by IsSuperset.
                    if (IsSameOperation(successOperation, entity) || IsSupersetOperation(successOperation, entity)) {
                        itemsFound.Add(od);
                    }
                }
            }

            //Remove result if any
            if (itemsFound.Count > 0) {
                // Keeps the current list's order, minus the matched entries.
                List<OperationData> result = new List<OperationData>();

                foreach (OperationData od in advisorOps) {
                    if (!itemsFound.Contains(od)) {
                        result.Add(od);
                    }
                }

                return CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(result.ToArray(), true);
            }

            // When nothing matched, no event is raised and the call reports true.
            return true;
        }
        #endregion

        #region Helper
        /// <summary>
        /// Recognises advice that this manager itself wrapped with a check-in operation as context.
        /// </summary>
        private static bool IsAdviceForCheckinOp(OperationData operationData) {
            return operationData is OperationDataWithContext && (operationData as OperationDataWithContext).OperationContext is CheckInOperation;
        }

        private bool IsSameOperation(AbstractOperation successOp, AbstractOperation adviceOp) {
            return successOp is CheckInOperation && adviceOp is CheckInOperation && (successOp as CheckInOperation).IsEqual(adviceOp as CheckInOperation);
        }

        private bool IsSupersetOperation(AbstractOperation successOp, AbstractOperation adviceOp) {
            return successOp is CheckInOperation && adviceOp is CheckInOperation && (successOp as CheckInOperation).IsSuperset(adviceOp as CheckInOperation);
        }
        #endregion
    }
}
