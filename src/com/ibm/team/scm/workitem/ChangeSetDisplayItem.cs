/*
 * Holds the fields shown for a change set, filled either from a ChangeSetDTO or from separate
 * values. After construction only IsIndirectlyIncluded, LinkedChangeSetItem and Workspace can
 * change.
 */
using System;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common.@internal.rest.dto;

namespace com.ibm.team.scm.workitem
{
	public class ChangeSetDisplayItem
	{
		public string ItemId { get; private set; }
		public string ContributorItemId { get; private set; }
		public string ContributorName { get; private set; }
		public string ComponentItemId { get; private set; }
		public string ComponentName { get; private set; }
		public String Comment { get; private set; }
		public long LastChangeDate { get; private set; }
		/// <summary>
		/// Set by callers after construction, outside either constructor.
		/// </summary>
		public bool IsIndirectlyIncluded { get; set; }
		public ChangeSetDisplayItem LinkedChangeSetItem { get; set; }
		public WorkspaceWrapper Workspace { get; set; }

		/// <summary>
		/// When the DTO has no Author or no Component, the matching id and name properties stay
		/// null.
		/// </summary>
		public ChangeSetDisplayItem(ChangeSetDTO changeSetDto)
		{
			this.ItemId = changeSetDto.ItemId;
			if (changeSetDto.Author != null)
			{
				this.ContributorItemId = changeSetDto.Author.ContributorItemId;
				this.ContributorName = changeSetDto.Author.FullName;
			}
			if (changeSetDto.Component != null)
			{
				this.ComponentItemId = changeSetDto.Component.ItemId;
				this.ComponentName = changeSetDto.Component.Name;
			}
			this.Comment = changeSetDto.Comment;
			this.LastChangeDate = changeSetDto.LastChangeDate;
		}

		/// <summary>
		/// Copies each argument as given, with no null checks.
		/// </summary>
		public ChangeSetDisplayItem(String changeSetId, String contributorId, String contributorName, String componentId, String componentName, String comment, long lastModifiedDate)
		{
			this.ItemId = changeSetId;
			this.ContributorItemId = contributorId;
			this.ContributorName = contributorName;
			this.ComponentItemId = componentId;
			this.ComponentName = componentName;
			this.Comment = comment;
			this.LastChangeDate = lastModifiedDate;
		}
	}
}
