/*
 * Keeps the process advisor's shared advice list current for deliver operations. New advice from a
 * deliver is wrapped with that operation and replaces earlier advice tied to an equal deliver. A
 * successful deliver clears advice tied to an equal deliver or to one it is a superset of. Both
 * paths rebuild the whole list from ProcessAdvisor.GetOperationsList and publish it through
 * CoreEventsMediator.OnNewOperationAdvise, with true after success and false for new advice.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.processadvise;
using com.ibm.team.process.ui.teamadvisor.util;

namespace com.ibm.team.filesystem.ui.advisor {
    public class DeliverPCAdviseManager : IAdviseManager{
        /// <summary>
        /// Created on the first read of DefaultInstance; the private constructor prevents any other
        /// instance.
        /// </summary>
        private static DeliverPCAdviseManager instance = null;

        public static DeliverPCAdviseManager DefaultInstance {
            get {
                if (instance == null) {
                    instance = new DeliverPCAdviseManager();
                }

                return instance;
            }
        }

        private DeliverPCAdviseManager() {
        }

        #region IAdviseManager Members
        /// <summary>
        /// Accepts any AbstractDeliverOperation, although the matching helpers below act only on
        /// DeliverOperation.
        /// </summary>
        public bool CanHandle(AbstractOperation operation) {
            return operation is AbstractDeliverOperation;
        }

        /// <summary>
        /// If an advice was found for the same or superset operation, remove it
        /// </summary>
        /// <param name="successOperation"></param>
        /// <returns></returns>
        public bool HandleOperationSuccess(AbstractOperation successOperation) {

            IEnumerable<OperationData> advisorOps = ProcessAdvisor.DefaultInstance.GetOperationsList();
            List<OperationData> itemsFound = new List<OperationData>();

            // Each entry's context is checked for a deliver type before it is cast, so the cast
            // below cannot give null.
            foreach (OperationData od in advisorOps) {
                if (IsAdviceForDeliverOp(od)) {
                    AbstractDeliverOperation entity = (od as OperationDataWithContext).OperationContext as AbstractDeliverOperation;

                    // Matching needs both operations to be DeliverOperation. Advice recorded
                    // against another AbstractDeliverOperation subclass passes the filter but is
                    // never cleared here.
                    if (IsSameOperation(successOperation, entity) || IsSupersetOperation(successOperation, entity)) {
                        itemsFound.Add(od);
                    }
                }
            }

            //Remove result if any
            if (itemsFound.Count > 0) {
                // Keeps the current order without the matched entries. For example, [A for deliver
                // d1, B for a check-in] after d1 succeeds becomes [B].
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

        /// <summary>
        /// A new advice is generated, so remove the old one
        /// </summary>
        /// <param name="currentOperation"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool HandleNewAdvice(AbstractOperation currentOperation, OperationData[] data) {

            // Both lists are sized to the incoming advice count, so a null data array throws here.
            List<OperationData> newAdvisorOps = new List<OperationData>(data.Length);
            List<OperationData> oldAdvisorOps = new List<OperationData>(data.Length);
            
            foreach (OperationData od in data) {
                // Wrapping attaches the current operation as context, which is what later success
                // or new-advice calls match against.
                newAdvisorOps.Add(new OperationDataWithContext(od, currentOperation));
            }

            IEnumerable<OperationData> advisorOps = ProcessAdvisor.DefaultInstance.GetOperationsList();

            foreach (OperationData od in advisorOps) {
                if (IsAdviceForDeliverOp(od)) {
                    AbstractDeliverOperation entity = (od as OperationDataWithContext).OperationContext as AbstractDeliverOperation;

                    // Marks an entry old only when both operations are DeliverOperation and
                    // IsEqual holds.
                    if (IsSameOperation(currentOperation, entity)) {
                        oldAdvisorOps.Add(od);
                    }
                }
            }

            // New advice comes first, followed by the untouched current entries in their existing
            // order.
            List<OperationData> result = new List<OperationData>();
            result.AddRange(newAdvisorOps);

            foreach (OperationData od in advisorOps) {
                if (!oldAdvisorOps.Contains(od)) {
                    result.Add(od);
                }
            }

            // Publishes the full rebuilt list with the flag set to false, which distinguishes this
            // path from the success path.
            return CoreEventsMediator.DefaultInstance.OnNewOperationAdvise(result.ToArray(), false);
        }
        #endregion

        #region Helper
        private static bool IsAdviceForDeliverOp (OperationData operationData) {
            // Recognises advice that was wrapped with any deliver-type operation as context.
            return operationData is OperationDataWithContext && (operationData as OperationDataWithContext).OperationContext is AbstractDeliverOperation;
        }

        private bool IsSameOperation(AbstractOperation successOp, AbstractOperation adviceOp) {
            return successOp is DeliverOperation && adviceOp is DeliverOperation && (successOp as DeliverOperation).IsEqual(adviceOp as DeliverOperation);
        }

        private bool IsSupersetOperation(AbstractOperation successOp, AbstractOperation adviceOp) {
            return successOp is DeliverOperation && adviceOp is DeliverOperation && (successOp as DeliverOperation).IsSuperset(adviceOp as DeliverOperation);
        }
        #endregion
    }
}
