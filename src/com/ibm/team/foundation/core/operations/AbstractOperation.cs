/*
 * Base for operations whose default Run ignores the monitor and reports success.
 */
namespace com.ibm.team.foundation.core.operations {
    using com.ibm.team.foundation.core.operationrunner;

    public abstract class AbstractOperation {
        public virtual bool Run(IProgressMonitor monitor) {
            return true;
        }
    }
}
