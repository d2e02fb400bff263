using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.common;
using com.ibm.team.scm.ui.dilemmas;

namespace com.ibm.team.scm.ui.operationparms
{
    /// <summary>
    /// Immutable set of options for an accept. All fields are readonly and set once in the
    /// constructor.
    /// </summary>
    public sealed class AcceptScmPreferences
    {
        /// <summary>
        /// How pending (not yet checked-in) changes are treated before the accept runs.
        /// </summary>
        public readonly AcceptScmPreferences.PendingChangesOption   Option;

        public readonly bool                                        WarnForExtraFiles;

        /// <summary>
        /// <code>true</code> if the workspace changes should be checked for conflicts with 
        /// existing unresolved changes
        /// </summary>
        public readonly bool                                        CheckForConflictWithExistingFiles;

        /// <summary>
        /// <code>true</code> if the workspace changes should be checked for conflicts with
        /// incoming changes sets.
        /// </summary>
        public readonly bool                                        CheckForConflictWithNewFiles;

        /// <summary>
        /// The action to take when existing unresolved changes conflict with the 
        /// components referenced by the new baselines being accepted.
        /// </summary>
        public readonly AskOnUnresolvedChanges                      ExistingUnresolvedChangesAction;

        /// <summary>
        /// The action to take when the incoming changes conflict with new unresolved changes.
        /// </summary>
        public readonly AskOnUnresolvedChanges                      NewUnresolvedChangesAction;

        /// <summary>
        /// UseDefault leaves the choice between checking in and not checking in to whoever reads
        /// this option.
        /// </summary>
        public enum PendingChangesOption
        {
            CheckinBeforeAccept,
                    
            DontCheckin,
                
            UseDefault,
            ContinueProcess,
            CancelProcess,
            PROMPT
        }

        /// <summary>
        /// Short form with both conflict checks off and both unresolved-change actions null. Code
        /// that reads those actions must allow for null when the checks are off.
        /// </summary>
        public AcceptScmPreferences(bool warnForExtraFiles, AcceptScmPreferences.PendingChangesOption option) :
            this(warnForExtraFiles, option, false, false, null, null)
        {
        }

        /// <summary>
        /// The parameters map one-to-one onto the readonly fields. Nothing is validated, so null
        /// actions are stored as given.
        /// </summary>
        public AcceptScmPreferences(
            bool                                warnForExtraFiles,
            AcceptScmPreferences.PendingChangesOption   option,
            bool                                checkForConflictWithExistingFiles,
            bool                                checkForConflitWithNewFiles,
            AskOnUnresolvedChanges              existingUnresolvedChangesAction,
            AskOnUnresolvedChanges              newUnresolvedChangesAction)
        {
            this.WarnForExtraFiles  = warnForExtraFiles;
            this.Option             = option;

            this.CheckForConflictWithExistingFiles  = checkForConflictWithExistingFiles;
            this.CheckForConflictWithNewFiles       = checkForConflitWithNewFiles;
            
            this.ExistingUnresolvedChangesAction    = existingUnresolvedChangesAction;
            this.NewUnresolvedChangesAction         = newUnresolvedChangesAction;
        }
    }
}
