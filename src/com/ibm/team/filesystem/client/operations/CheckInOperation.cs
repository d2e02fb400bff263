/*
 * Checks in local changes, taking its scope from the first input that is set. Whole workspaces are
 * expanded to all their components; otherwise a list of components is used; otherwise a single
 * check-in artifact targets a new or existing change set with either all changes of one component
 * or selected ones. Encoding and line delimiter problems cancel the check-in by default. IsEqual
 * and IsSuperset compare two operations by their inputs, so callers can tell whether one already
 * covers the other.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations {
    public class CheckInOperation : com.ibm.team.foundation.core.operations.AbstractOperation {
		private readonly List<WorkspaceArtifact> workspaceArtifacts;
		private readonly List<ComponentArtifact> componentArtifacts;
		private readonly CheckInArtifact checkInArtifact;
		private readonly string changeSetComment;
		/// <summary>
		/// Not readonly: it is set by the first Run that creates a change set and kept, so a later
		/// Run on the same operation adds to that change set instead of creating another.
		/// </summary>
		private string changeSetItemId;

		public CheckInResultDTO Result { get; set; }
		public com.ibm.team.filesystem.client.dilemma.CommitDilemma CommitDilemma { get; set; }
		public com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma OutOfSyncDilemma { get; set; }

		public bool flagLineDelimiterFailures;
		public bool flagEncodingFailures;
		public bool flagNonPatchShareables;
		public bool flagLocalConflictShareables;

		public CheckInOperation(List<WorkspaceArtifact> workspaceArtifacts, List<ComponentArtifact> componentArtifacts, CheckInArtifact checkInArtifact, string changeSetComment) {
			this.workspaceArtifacts = workspaceArtifacts;
			this.componentArtifacts = componentArtifacts;
			this.checkInArtifact = checkInArtifact;
			this.changeSetComment = changeSetComment;
			CommitDilemma = new com.ibm.team.filesystem.client.dilemma.CommitDilemma();
			OutOfSyncDilemma = new com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma();
            
			CommitDilemma.Instruction.lineDelimiterDilemmaHandler.generalLineDelimiterErrorInstruction = "cancel";
			CommitDilemma.Instruction.encodingDilemmaHandler.generalEncodingErrorInstruction = "cancel";
		}

		public override bool Run(IProgressMonitor monitor) {
			try {
				monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.CheckInOperation_progress, 10);

				if (workspaceArtifacts != null && workspaceArtifacts.Count > 0) {
					List<ComponentArtifact> componentArtifactList = new List<ComponentArtifact>();
					// The cfa of the first workspace is used for the whole request.
					var cfa = workspaceArtifacts[0].cfa;

					foreach (var workspaceArtifact in workspaceArtifacts) {
						// Workspaces with no component list add nothing; if none has components,
						// the request is sent with an empty list.
						if (workspaceArtifact.contextWorkspace.Components != null) {
							foreach (var component in workspaceArtifact.contextWorkspace.Components) {
								componentArtifactList.Add(new ComponentArtifact(workspaceArtifact, component));								
							}
						}						
					}

					monitor.Worked(2);
					ProgressMonitorUtil.CheckCancel(monitor);

					// Component artifacts given alongside workspaces are not used in this branch,
					// and no change set id is passed.
					Result = FilesystemClient.DefaultInstance.CheckInComponents(cfa, componentArtifactList, null, changeSetComment, CommitDilemma.Instruction, OutOfSyncDilemma.Instruction, new SubProgressMonitor(monitor, 8));
				} else if (componentArtifacts != null && componentArtifacts.Count > 0) {
					var cfa = componentArtifacts[0].cfa;

					monitor.Worked(2);
					ProgressMonitorUtil.CheckCancel(monitor);

					Result = FilesystemClient.DefaultInstance.CheckInComponents(cfa, componentArtifacts, null, changeSetComment, CommitDilemma.Instruction, OutOfSyncDilemma.Instruction, new SubProgressMonitor(monitor, 8));
				} else if (checkInArtifact != null) {
					var cfa = checkInArtifact.cfa;
					var repositoryUrl = checkInArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
					var workspaceItemId = checkInArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId;
					var componentItemId = checkInArtifact.componentArtifact.component.ComponentItemId;

					// Progress is split into 3 units for finding or creating the change set and 7
					// for the check-in, out of the 10 begun above.
					if (checkInArtifact.newChangeSet) {
						//only create a new change set if it hasn't already been created when doing a multi check-in
						if (changeSetItemId == null) {
							CreateResultDTO createResultDTO = FilesystemClient.DefaultInstance.CreateNewChangeSet (cfa,
								repositoryUrl, workspaceItemId, componentItemId, changeSetComment,
								new SubProgressMonitor (monitor, 3));
							changeSetItemId = createResultDTO.ChangeSetItemId;
						}
					} else if (checkInArtifact.changeSet != null) {
						changeSetItemId = checkInArtifact.changeSet.ChangeSetItemId;
						monitor.Worked (3);
					}
					ProgressMonitorUtil.CheckCancel (monitor);

					// checkInAll sends the artifact's whole component with the resolved change set
					// id; otherwise only the listed local changes are sent, by their target item
					// ids.
					if (checkInArtifact.checkInAll) {
						Result = FilesystemClient.DefaultInstance.CheckInComponents (cfa,
							new List<ComponentArtifact> () { checkInArtifact.componentArtifact },
							changeSetItemId, changeSetComment, CommitDilemma.Instruction, OutOfSyncDilemma.Instruction,
							new SubProgressMonitor (monitor, 7));
					} else {
						var selectedLocalChanges = new string[checkInArtifact.localChanges.Count];
						var i = 0;
						foreach (var localChange in checkInArtifact.localChanges) {
							selectedLocalChanges [i++] = localChange.TargetVersionableItemId;
						}

						Result = FilesystemClient.DefaultInstance.CheckInVersionables (cfa, repositoryUrl,
							workspaceItemId, componentItemId, changeSetItemId, null,
							selectedLocalChanges, CommitDilemma.Instruction, OutOfSyncDilemma.Instruction,
                            new SubProgressMonitor(monitor, 7));
					}
				}

				return !Result.Cancelled;
			} finally {
				monitor.Done();
			}
		}

		/// <summary>
		/// Two operations are equal when each input is either null in both or set in both and
		/// matching. The lists are compared as sets with Except in both directions, so order and
		/// duplicates are ignored; for example, [A, A, B] equals [B, A]. The change set comment is
		/// not compared.
		/// </summary>
		public bool IsEqual(CheckInOperation other) {
			if (other == null) return false;

			if ((this.checkInArtifact != null && other.checkInArtifact == null) ||
				(this.checkInArtifact == null && other.checkInArtifact != null))
				return false;

			if (this.checkInArtifact != null && other.checkInArtifact != null) {
				if (!this.checkInArtifact.Equals(other.checkInArtifact))
					return false;
			}

			if ((this.componentArtifacts != null && other.componentArtifacts == null) ||
				(this.componentArtifacts == null && other.componentArtifacts != null))
				return false;

			if (this.componentArtifacts != null && other.componentArtifacts != null) {
				if (this.componentArtifacts.Except(other.componentArtifacts).Any() ||
					other.componentArtifacts.Except(this.componentArtifacts).Any())
					return false;
			}

			if ((this.workspaceArtifacts != null && other.workspaceArtifacts == null) ||
				(this.workspaceArtifacts == null && other.workspaceArtifacts != null))
				return false;

			if (this.workspaceArtifacts != null && other.workspaceArtifacts != null) {
				if (this.workspaceArtifacts.Except(other.workspaceArtifacts).Any() ||
					other.workspaceArtifacts.Except(this.workspaceArtifacts).Any())
					return false;
			}

			return true;
		}

		/// <summary>
		/// True when every local change, component and workspace named by other is covered by this
		/// operation; inputs that are null or empty in other impose nothing, so an operation with
		/// no inputs is covered by any other.
		/// </summary>
		public bool IsSuperset(CheckInOperation other) {
			if (other == null) return false;

			if (other.checkInArtifact != null && other.checkInArtifact.localChanges.Count > 0) {
				foreach (var localChange in other.checkInArtifact.localChanges)
				{
					if (!HasLocalChange(localChange))
						return false;
				}
			}

			if (other.componentArtifacts != null && other.componentArtifacts.Count > 0) {
				foreach (var componentArtifact in other.componentArtifacts)
				{
					if (!HasArtifact(componentArtifact))
						return false;
				}
			}

			if (other.workspaceArtifacts != null && other.workspaceArtifacts.Count > 0) {
				foreach (var workspaceArtifact in other.workspaceArtifacts)
				{
					if (!HasArtifact(workspaceArtifact))
						return false;
				}
			}

			return true;
		}

		private bool HasArtifact(PendingChangesArtifact artifact) {
			if (artifact is WorkspaceArtifact)
				return this.HasWorkspaceArtifact(artifact as WorkspaceArtifact);
			
			// Artifacts of any other type are never counted as covered.
			return artifact is ComponentArtifact ? this.HasComponentArtifact(artifact as ComponentArtifact) : false;
		}

		private bool HasWorkspaceArtifact(WorkspaceArtifact artifact) {
			return this.workspaceArtifacts != null && this.workspaceArtifacts.Contains(artifact);
		}

		private bool HasComponentArtifact(ComponentArtifact artifact) {
			// A component is also covered when its whole workspace is among this operation's
			// workspaces, since a workspace check-in includes all of its components.
			return (this.componentArtifacts != null && this.componentArtifacts.Contains(artifact)) || HasWorkspaceArtifact(artifact.workspaceArtifact);
		}

		private bool HasLocalChange(LocalChangeSyncDTO change) {
			// Delegates to the check-in artifact; without one, no local change is covered.
			return this.checkInArtifact != null && this.checkInArtifact.HasLocalChange(change);
		}
	}    
}
