using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine an instruction on how to deal with a dilemma encountered when trying to perform a lock or unlock operation
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLockDilemmaHandler")]
    public class ParmsLockDilemmaHandler
        : IParameterWrapper
    {
        /// <summary>
        /// To use with checkpoint in time locks, defines what should happen if the current user doesn't own a lock which is now reverting to a history author.  Expected values are: LeaveAlone, TakeOwnershipOfLocks.
        /// </summary>
        public string currentUserDoesntOwnLock;

        /// <summary>
        /// Defines what should happen if a lock is present on a versionable, but there is an incoming change.  Expected values are: LeaveAlone, DiscardLockedChange, or AcceptIncomingChange.
        /// </summary>
        public string incomingChangeAffectsFileToLock;

    }
}
