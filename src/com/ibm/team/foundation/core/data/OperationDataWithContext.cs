using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Operation data with context.
    /// 
    /// The publisher (the initiator of the advise) is the operation itself.
    /// </summary>
    public class OperationDataWithContext : GenericOperation
    {
        /// <summary>
        /// The operation's context = publisher.
        /// </summary>
        public AbstractOperation OperationContext { get; private set; }

        /// <summary>
        /// Wraps an advise with context.
        /// </summary>
        /// <param name="operationData"> the advise data</param>
        /// <param name="context"> the advise context = publisher = operation that initiated the advise</param>
        public OperationDataWithContext(OperationData operationData, AbstractOperation context) :
            base(operationData.RepositoryURL, operationData.Severity, operationData.OperationTitle)
        {
            OperationContext = context;
            // The sub-operations are shared, not copied, so changes to one show in both holders.
            // Later additions to the source are not seen.
            foreach (var suboperation in operationData.SubOperations)
            {
                AddAdvise(suboperation);
            }
        }
    }
}
