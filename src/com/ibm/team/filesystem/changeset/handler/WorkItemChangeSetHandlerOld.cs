/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
namespace com.ibm.team.filesystem.changeset.handler
{
    internal class WorkItemChangeSetHandlerOld
    {
        public WorkItemChangeSetHandlerOld()
        {
        }
    }
}
