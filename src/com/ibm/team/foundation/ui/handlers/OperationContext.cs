using System;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.foundation.ui.handlers
{
    /// <summary>
    /// The context an OperationCommandHandler runs its operation in: SetContext hands it the
    /// handler's input, PreRunOperation may stop the run (false), PostRunOperation follows it,
    /// also after a cancellation or an exception.
    /// </summary>
    public class OperationContext
    {
        public virtual void SetContext(Object input)
        {
        }

        public virtual bool PreRunOperation(AbstractOperation operation, OperationCommandHandler handler)
        {
            return true;
        }

        public virtual bool PostRunOperation(AbstractOperation operation, OperationCommandHandler handler, bool cancelledOrException)
        {
            return true;
        }
    }
}
