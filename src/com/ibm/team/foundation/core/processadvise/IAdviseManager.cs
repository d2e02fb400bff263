using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.foundation.core.processadvise
{
    /// <summary>
    /// Shows the process advice of the operations it can handle (see AdviseManagerRegistry).
    /// </summary>
    public interface IAdviseManager
    {
        bool CanHandle(AbstractOperation operation);

        bool HandleNewAdvice(AbstractOperation operation, OperationData[] data);

        bool HandleOperationSuccess(AbstractOperation operation);
    }
}
