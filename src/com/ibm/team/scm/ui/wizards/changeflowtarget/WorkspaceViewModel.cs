using System.Globalization;

using com.ibm.team.repository;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    /// <summary>
    /// A stream or workspace shown in the flow target picker, with the text matching its search
    /// box uses (case-insensitive containment).
    /// </summary>
    public class WorkspaceViewModel : IFlowTargetCandidate
    {
        public WorkspaceViewModel(Workspace workspace)
        {
            Workspace = workspace;
        }

        public Workspace Workspace { get; private set; }

        public bool NameContainsText(string text)
        {
            return Contains(Workspace != null ? Workspace.Name : null, text);
        }

        /// <summary>
        /// Matches the owner's name or user id when the owner came with them (a contributor).
        /// </summary>
        public bool OwnerContainsText(string text)
        {
            Contributor owner = Workspace != null ? Workspace.Owner as Contributor : null;
            return owner != null && (Contains(owner.Name, text) || Contains(owner.UserId, text));
        }

        private static bool Contains(string value, string text)
        {
            if (value == null || text == null)
                return false;
            return CultureInfo.CurrentCulture.CompareInfo.IndexOf(value, text, CompareOptions.IgnoreCase) >= 0;
        }
    }
}
