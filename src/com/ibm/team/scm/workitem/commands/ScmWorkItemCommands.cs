/*
 * Declares the routed UI commands that work item and change set menus bind to. Each command gets
 * localized menu text from a resource utility, a fixed name, and this class as its owner type.
 * Handlers compare their Command against these static instances by reference, and ConfirmWorkItems
 * in the handler compares command Names. Because of this, replacing a field with a new instance
 * would stop those comparisons from matching.
 */
using System.Windows.Input;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.workitem.ui.utils;


namespace com.ibm.team.scm.workitem.commands
{
	public class ScmWorkItemCommands
	{
		/// <summary>
		/// Declared before the command fields because static field initializers run in text order,
		/// so OpenWorkItem below sees this value rather than null.
		/// </summary>
		public static string SimpleOpenWorkItem = "SimpleOpenWorkItem";
		//Work Item Commands
		public static RoutedUICommand OpenWorkItems = new RoutedUICommand(WorkItemUIResourceUtil.OpenWorkItems, "OpenWorkItems", typeof(ScmWorkItemCommands));   //$NON-NLS-1$    
		public static RoutedUICommand QuickEditWorkItem = new RoutedUICommand(WorkItemUIResourceUtil.QuickEditWorkItem_Menu, "QuickEdit", typeof(ScmWorkItemCommands));   //$NON-NLS-1$	
		public static RoutedUICommand AssociateWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.AssociateWorkItem_Menu, "AssociateWorkItem", typeof(ScmWorkItemCommands));   //$NON-NLS-1$
		public static RoutedUICommand RemoveWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.RemoveWorkItem_Menu, "RemoveWorkItem", typeof(ScmWorkItemCommands));   //$NON-NLS-1$
		public static RoutedUICommand ResolveWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.ResolveWorkItemCommand_Menu, "ResolveWorkItem", typeof(ScmWorkItemCommands));   //$NON-NLS-1$
		/// <summary>
		/// Unlike its siblings, this command's display text is the literal SimpleOpenWorkItem
		/// rather than a resource string.
		/// </summary>
		public static RoutedUICommand OpenWorkItem = new RoutedUICommand(SimpleOpenWorkItem, "OpenWorkItem", typeof(ScmWorkItemCommands));   //$NON-NLS-1$
		public static RoutedUICommand DeliverAndResolveWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.DeliverAndResolveWorkItem_Menu, "DeliverAndResolveWorkItem", typeof(ScmWorkItemCommands));   //$NON-NLS-1$
		public static RoutedUICommand SubmitChangeSetForReview = new RoutedUICommand(FilesystemUIResourceUtil.SubmitForReviewCommand_Menu, "SubmitChangeSetForReview", typeof(ScmWorkItemCommands));   //$NON-NLS-1$
		public static RoutedUICommand CheckInAndAssociateWorkItem = new RoutedUICommand(FilesystemUIResourceUtil.CheckInAndAssociateWorkItem_Menu, "CheckInAndAssociateWorkItem", typeof(ScmWorkItemCommands));   //$NON-NLS-1$
		public static RoutedUICommand CombineChangeSets = new RoutedUICommand(FilesystemUIResourceUtil.CombineChangeSets_Menu, "CombineChangeSets", typeof(ScmWorkItemCommands));   //$NON-NLS-1$
		public static RoutedUICommand DuplicateChangeSet = new RoutedUICommand(FilesystemUIResourceUtil.DuplicateChangeSet_Menu, "DuplicateChangeSet", typeof(ScmWorkItemCommands));   //$NON-NLS-1$
	}
}
