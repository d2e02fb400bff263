/*
 * Holds the options chosen for a deliver: how pending changes are handled, whether to warn about
 * extra files, and whether and how to check for existing and new unresolved changes. Two
 * constructors set the readonly fields once. The short constructor chains to the long one with
 * both checks off and both actions null. Callers therefore pass every value up front and can only
 * add a change-set picker afterwards.
 */
using System.Windows;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.common;
using com.ibm.team.scm.ui.dilemmas;

namespace com.ibm.team.scm.ui.operationparms
{
    /// <summary>
    /// Immutable options for a deliver, except PickChangeSetsCallback, which stays writable after
    /// construction.
    /// </summary>
    public sealed class DeliverScmPreferences
    {
        public readonly DeliverScmPreferences.PendingChangesOption  DeliverPendingChangesOption;
        public readonly bool                                        WarnForExtraFiles;

        /// <summary>
        /// When a check is false, its matching action below may be null, as the short constructor
        /// leaves it.
        /// </summary>
        public readonly bool                                        CheckForExistingUnresolvedChanges;
        public readonly bool                                        CheckForNewUnresolvedChanges;

        public readonly AskOnUnresolvedChanges                      ExistingUnresolvedChangesAction;
        public readonly AskOnUnresolvedChanges                      NewUnresolvedChangesAction;
        
        /// <summary>
        /// Left null unless a caller assigns it after construction. Readers must handle null.
        /// </summary>
        public ChangeSetsPicker PickChangeSetsCallback = null;

        /// <summary>
        /// Nothing in this class acts on these values beyond storing one in
        /// DeliverPendingChangesOption, so what each means rests with the code that reads that
        /// field.
        /// </summary>
        public enum PendingChangesOption
        {
            CheckinBeforeDeliver,
            DontCheckin,
            UseDefault,
            Continue,
            Cancel,
            PROMPT
        }

        /// <summary>
        /// Short form with both unresolved-change checks off and both actions null.
        /// </summary>
        public DeliverScmPreferences(bool warnForExtraFiles, DeliverScmPreferences.PendingChangesOption deliverPendingChangesOption) :
            this(warnForExtraFiles, deliverPendingChangesOption, false, false, null, null)
        {
        }

        /// <summary>
        /// Stores each argument in its field as given, with no validation.
        /// </summary>
        public DeliverScmPreferences(
            bool                                        warnForExtraFiles, 
            DeliverScmPreferences.PendingChangesOption  deliverPendingChangesOption,
            bool                                        checkForExistingUnresolvedChanges,
            bool                                        checkForNewUnresolvedChanges,
            AskOnUnresolvedChanges                      existingUnresolveChangesAction,
            AskOnUnresolvedChanges                      newUnresolvedChangesAction)
        {
            this.WarnForExtraFiles                  = warnForExtraFiles;
            this.DeliverPendingChangesOption        = deliverPendingChangesOption;

            this.CheckForExistingUnresolvedChanges  = checkForExistingUnresolvedChanges;
            this.CheckForNewUnresolvedChanges       = checkForNewUnresolvedChanges;

            // Null actions are stored as given, even when the matching check argument is true.
            this.ExistingUnresolvedChangesAction    = existingUnresolveChangesAction;
            this.NewUnresolvedChangesAction         = newUnresolvedChangesAction;
        }
    }
}
