/*
 * Defines the items a pending changes view can select, each carrying the cfa string that later
 * operations pass to the client. Patch folders and patch changes take their cfa from the patch
 * they belong to. A workspace artifact compares by cfa and workspace item id.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client.operations {
    public class PendingChangesArtifact {

		public readonly string cfa;

		public PendingChangesArtifact(string cfa) {
			this.cfa = cfa;
		}
	}

	public class PendingPatchesArtifact : PendingChangesArtifact {

		public readonly List<ChangeSetSyncDTO> pendingPatches;

		public PendingPatchesArtifact(string cfa, List<ChangeSetSyncDTO> pendingPatches)
			: base(cfa) {
			this.pendingPatches = pendingPatches;
		}
	}

	public class PatchArtifact : PendingChangesArtifact {

		public readonly ChangeSetSyncDTO patch;

		public PatchArtifact(string cfa, ChangeSetSyncDTO patch)
			: base(cfa) {
			this.patch = patch;
		}
	}

	public class PatchFolderArtifact : PendingChangesArtifact {

		public readonly PatchArtifact patchArtifact;

		public readonly List<ChangeSyncDTO> changes;

		public PatchFolderArtifact(PatchArtifact patchArtifact, List<ChangeSyncDTO> changes)
			: base(patchArtifact.cfa) {
			this.patchArtifact = patchArtifact;
			this.changes = changes;
		}
	}

	public class PatchChangeArtifact : PendingChangesArtifact {

		public readonly PatchArtifact patchArtifact;

		public readonly ChangeSyncDTO change;

		public PatchChangeArtifact(PatchArtifact patchArtifact, ChangeSyncDTO change)
			: base(patchArtifact.cfa) {
			this.patchArtifact = patchArtifact;
			this.change = change;
		}
	}

	public class WorkspaceArtifact : PendingChangesArtifact {

		public readonly WorkspaceSyncDTO contextWorkspace;

		public WorkspaceArtifact(string cfa, WorkspaceSyncDTO contextWorkspace)
			: base(cfa) {
			this.contextWorkspace = contextWorkspace;
		}

		/// <summary>
		/// Equality uses cfa and the workspace item id, which lets List.Contains and Except match
		/// artifacts built separately for the same workspace.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj is WorkspaceArtifact) {
				WorkspaceArtifact other = obj as WorkspaceArtifact;

				return this.cfa.Equals(other.cfa) &&
                    contextWorkspace.WorkspaceItemId.Equals(other.contextWorkspace.WorkspaceItemId);
			}
			return false;
		}

		public override int GetHashCode() {
			// Hashes the item id only; objects that are equal under Equals share that id, so they
			// also share a hash code.
			return contextWorkspace.WorkspaceItemId.GetHashCode();
		}
	}
}
