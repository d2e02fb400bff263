/*
 * Opens the Jazz properties view for the selected sandbox items by raising an event, not by
 * showing anything itself. PerformExecute resolves each selected SandboxItemWrapper to its path,
 * which is canonical when the item is under a symlink. It passes the list, with this handler as
 * sender, to SandboxExplorerEventMediator.OnJazzProperties. Whatever listens to that mediator
 * event does the display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;

using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers {
	/// <summary>
	/// Will open the Jazz Properties View
	/// </summary>
	internal class JazzPropertiesCommandHandler : SandboxAbstractCommandHandler
	{
		private string sandbox;
		private TreeView parentTreeView;

        public JazzPropertiesCommandHandler(System.Windows.Controls.TreeView parentUI) : base(parentUI, SandboxExplorerCommands.JazzProperties)
        {
			// Copy file area captured once, used for path resolution and for the error text.
			sandbox = SyncCache.Instance.GetCopyFileArea();
			parentTreeView = parentUI;
		}

		protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
		{
			Object selected = e.Parameter;
			// The event is raised only when the parameter is a CustomTreeView.
			if (selected is com.ibm.team.foundation.ui.CustomTreeView) {
				List<Object> itemList = (selected as com.ibm.team.foundation.ui.CustomTreeView).GetSelectedItems();
				System.Collections.Generic.IList<String> pathList = new List<string>();

				foreach (Object item in itemList) {
					if (item is SandboxTreeItem) {
						Object handle = (item as SandboxTreeItem).Handle;

						if (handle is SandboxItemWrapper) {
							SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
							FileSystemInfo fileSystemInfo = wrapper.Handle;							
							String fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);							
							pathList.Add(fileOrFolderFullName);
						}
					}
				}

				// Raised even with an empty list, when no selected item has a wrapper handle.
				SandboxExplorerEventMediator.DefaultInstance.OnJazzProperties(this, pathList);
			}
		}

        public override string ActionTitle
		{
			get { return SandboxExplorerConstants.JAZZ_PROPERTIES_ACTION; }
		}

		protected override string ErrorMessage
		{
			// Formats the captured sandbox into the error text.
			get { return String.Format(SandboxExplorerResources.JAZZ_PROPERTIES_ERROR, sandbox); }
		}
	}
}
