/*
 * Holds the one workspace component a port editor shows, with all six values set once in the
 * constructor and read-only after. Equals and GetHashCode use only the repository URL, workspace
 * id and component id, so two inputs that differ only in display names or sandbox count as equal.
 */
using System;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// What a port editor shows: one component of a workspace (with the sandbox it is loaded in).
    /// Two inputs are the same editor when repository, workspace and component match.
    /// </summary>
    public class PortEditorInput
    {
        public PortEditorInput(string repositoryUrl, string workspaceItemId, string workspaceName,
            string componentItemId, string componentName, string cfa)
        {
            RepositoryUrl = repositoryUrl;
            WorkspaceItemId = workspaceItemId;
            WorkspaceName = workspaceName;
            ComponentItemId = componentItemId;
            ComponentName = componentName;
            CFA = cfa;
        }

        public string RepositoryUrl { get; private set; }

        public string WorkspaceItemId { get; private set; }

        public string WorkspaceName { get; private set; }

        public string ComponentItemId { get; private set; }

        public string ComponentName { get; private set; }

        public string CFA { get; private set; }

        public override bool Equals(object obj)
        {
            PortEditorInput other = obj as PortEditorInput;
            // The static string.Equals treats two nulls as equal, so inputs that both lack an id
            // still match. A null argument or an object of another type gives false.
            return other != null
                && string.Equals(RepositoryUrl, other.RepositoryUrl)
                && string.Equals(WorkspaceItemId, other.WorkspaceItemId)
                && string.Equals(ComponentItemId, other.ComponentItemId);
        }

        public override int GetHashCode()
        {
            // A null id hashes like the empty string. XOR over the same three ids that Equals
            // compares means equal inputs always hash alike.
            return (RepositoryUrl ?? string.Empty).GetHashCode() ^ (WorkspaceItemId ?? string.Empty).GetHashCode()
                ^ (ComponentItemId ?? string.Empty).GetHashCode();
        }
    }
}
