/*
 * Holds the instructions used when sandbox shares are out of sync with their workspace, and
 * reports those shares to the user as an error. The constructor presets cancel when pending
 * changes exist, load when none exist, and deletion of removed shares. Handle only shows the
 * dialog; it never changes Instruction.
 */
using System;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.filesystem.client.dilemma
{
    /*
     * Download out of sync component and reload
     */
    public class OutOfSyncDilemma
    {
        private ParmsOutOfSyncInstructions outOfSyncDH;

        public OutOfSyncDilemma()
        {
            outOfSyncDH = new ParmsOutOfSyncInstructions();
            outOfSyncDH.outOfSyncWithPendingChanges = "cancel";
            outOfSyncDH.outOfSyncNoPendingChanges = "load";
            outOfSyncDH.deleteRemovedShares = true;
        }

		public ParmsOutOfSyncInstructions Instruction { get { return outOfSyncDH; } }

        public void Handle(DependencyObject parent, string title, ShareDTO[] outOfSyncShares)
        {
            string userAction = FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_UserAction;
			// The extra navigation guidance is added only when the environment flag asks for it.
			if (FilesystemClientEnvironment.NeedHelpToNavigateToTeamArtifacts) {
				userAction = userAction + " " + FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_USETAN + " " +
					FilesystemClientCommonMessages.USE_TAN_Instructions;
			}

			var messageDetails = new MessageDetails (
					CreateMessageDetails (FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE, outOfSyncShares),
					FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_MessageId,
				    userAction,
                    FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_UserExplanation
				);

			MessageDialog.Error(
				null,
				FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_Title,
				messageDetails
			);
		}

		public static string CreateMessageDetails(String message, ShareDTO[] outOfSyncShares) {
			HashSet<string> componentNames = new HashSet <string>();
			// A HashSet lists each component once, so shares from components A, A and B yield two
			// names.
			foreach (ShareDTO share in outOfSyncShares) {
				componentNames.Add (share.ComponentName);
			}
			string [] componentArray = new string [componentNames.Count];
			componentNames.CopyTo (componentArray);
			// With no shares, the message is returned unchanged with no reload instruction.
			if (componentArray.Length > 0) {
				string additionalInstructions = FilesystemClientCommonMessages.OUT_OF_SYNC_WORKSPACE_RELOAD_COMPONENT_INSTRUCTION+"\n\n"+
					string.Join("\n", componentArray);
				message = message +" "+ additionalInstructions;
			}
			return message;
		}
     }

}
