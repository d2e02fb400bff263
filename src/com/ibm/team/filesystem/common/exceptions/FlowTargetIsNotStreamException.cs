/*
 * A repository exception subtype that adds nothing beyond the message passed to its base.
 */
using com.ibm.team.repository;

namespace com.ibm.team.filesystem.common.exceptions {
    public class FlowTargetIsNotStreamException : TeamRepositoryException {
        public FlowTargetIsNotStreamException(string message) : base(message) {
        }
    }
}
