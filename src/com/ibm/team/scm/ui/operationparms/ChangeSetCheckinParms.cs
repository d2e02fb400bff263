/*
 * Holds, as an immutable value, whether a check-in should ask for a comment.
 */
namespace com.ibm.team.scm.ui.operationparms
{
    public sealed class ChangeSetCheckinParms
    {
        public readonly bool AskForCheckinComment;

        public ChangeSetCheckinParms(bool askForCheckinComment)
        {
            AskForCheckinComment = askForCheckinComment;
        }
    }
}
