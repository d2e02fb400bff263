/*
 * Builds the rows of a history view from change sets. ComputeHistoryEntries resolves a wrapper,
 * asking the subclass through ComputeWrapper when none was given, and picks the repository. It
 * lets the subclass's ComputeResult fetch raw history entries and a description, then asks the SCM
 * client for details and turns each detail into a HistoryViewItem through UpdateItem. The static
 * helpers derive each row's comment text, icon, planned-for label and tooltip, and work-item
 * summaries. The entries collection is cleared and refilled in place on each run, and
 * MergeHistory, when a subclass sets it, is paired with the detail list by index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Web;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
 
namespace com.ibm.team.scm.ui.historyview.view.inputs
{
 
    /// <summary>
    /// Subclasses must implement ComputeResult and the added-by and date-added column flags; any
    /// instance built with a null wrapper must also override ComputeWrapper, whose base version
    /// throws.
    /// </summary>
    public abstract class ChangeSetResultInput : IHistoryInput
    {
 
        /// <summary>
        /// Created once in the constructor and afterwards only cleared and refilled, so anything
        /// bound to HistoryEntries keeps the same collection instance across recomputations.
        /// </summary>
        private readonly ObservableCollection<HistoryViewItem> historyEntries;
 
        protected ChangeSetResultInput(Wrapper wrapper)
        {
            Wrapper = wrapper;
            this.historyEntries = new ObservableCollection<HistoryViewItem>();
        }
 
        public String Description { get; set; }
 
        public Wrapper Wrapper { get; set; }
 
        /// <summary>
        /// When set, its HistoryEntries are read at the same index as the detail list in
        /// ComputeHistoryEntries, so it needs at least as many entries, in the same order, as
        /// details returned.
        /// </summary>
        public ScmItemHistory MergeHistory { get; protected set; }
 
        public abstract bool ShowAddedByColumn { get; }
 
        public abstract bool ShowDateAddedColum { get; }
 
        public bool ShowDescriptionColumn
        {
            get
            {
                return false;
            }
        }
 
        public ObservableCollection<HistoryViewItem> HistoryEntries
        {
            get
            {
                return this.historyEntries;
            }
        }
 
        protected abstract ScmHistoryEntry[] ComputeResult(Wrapper wrapper, ITeamRepository repository, 
                                          out ComponentWrapper componentWrapper, out String description, IProgressMonitor monitor);
 
        /// <summary>
        /// Called only when Wrapper is null at the start of ComputeHistoryEntries; if it returns
        /// null, that run ends with an empty list.
        /// </summary>
        protected virtual Wrapper ComputeWrapper(IProgressMonitor monitor)
        {
            throw new InvalidOperationException("Either wrapper must be not null, or subclasses must override");
        }
 
        public void ComputeHistoryEntries(IProgressMonitor monitor)
        {
            // The 50 units are split as 5 for the wrapper, 5 for a cancel check, 15 for
            // ComputeResult, 5 for another cancel check, 10 for details and 2 at the end.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ChangeSetResultInput_operation_description, 50);
            try
            {
                // Cleared first so that an early return or an exception leaves no stale rows from
                // an earlier input.
                historyEntries.Clear();
                if (Wrapper == null)
                {
                    Wrapper = ComputeWrapper(new SubProgressMonitor(monitor, 5));
                }
                else
                {
                    monitor.Worked(5);
                }
                // Gives cancellation a chance between resolving the wrapper and the first server
                // call.
                ProgressMonitorUtil.CheckCancel(new SubProgressMonitor(monitor, 5));
                // ComputeWrapper may yield null; the list then stays empty and no repository is
                // contacted.
                if (Wrapper == null)
                {
                    return;
                }
 
                String repositoryURL = Wrapper.RepositoryURL;
 
                // For a component whose sync DTO marks it as added on the target side, the
                // incoming repository URL replaces the wrapper's own, so history is read from that
                // repository.
                if (Wrapper is ComponentWrapper && (Wrapper as ComponentWrapper).DescribingDTO != null)
                {
                    Object dto = (Wrapper as ComponentWrapper).DescribingDTO;
                    if (dto is com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)
                    {
                        com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO componentSyncDTO = (com.ibm.team.filesystem.rest.client.sync.ComponentSyncDTO)dto;
                        if (componentSyncDTO.TargetAddedType)
                        {
                            repositoryURL = componentSyncDTO.TargetIncomingRepositoryUrl;
                        }
                    }
                }
 
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                if (repository == null)
                {
                    // The exception reports the wrapper's own URL, even when the incoming target
                    // URL was the one looked up.
                    throw new UnknownRepositoryException(Wrapper.RepositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }
 
                ComponentWrapper componentWrapper;
                String description;
                // componentWrapper is supplied by the subclass and is attached to every row's
                // ChangeSetWrapper in UpdateItem.
                ScmHistoryEntry[] entries = ComputeResult(Wrapper, repository, out componentWrapper, out description, new SubProgressMonitor(monitor, 15));
                this.Description = description;
                ProgressMonitorUtil.CheckCancel(new SubProgressMonitor(monitor, 5));
                ScmClient scmClient = ScmClient.DefaultInstance;
                // A null or empty result skips the details call and leaves no rows.
                if (entries != null && entries.Length > 0)
                {
                    List<ScmChangeSetWithDetails> scmChangeSetWithDetails = scmClient.GetHistoryDetails(repository, entries, new SubProgressMonitor(monitor, 10));
                    for (int i = 0; i < scmChangeSetWithDetails.Count; i++)
                    {
                        HistoryViewItem item = new HistoryViewItem();
                        UpdateItem(item, scmChangeSetWithDetails[i], componentWrapper);
                        if (MergeHistory != null)
                        {
                            // Pairs merge history with details purely by position, relying on both
                            // lists keeping the same order.
                            ScmHistoryEntry mergeEntry = MergeHistory.HistoryEntries[i];
                            item.MergeEntry = mergeEntry;
                            // Only ScmHistoryEntry2 carries a version identifier; other entries
                            // leave VersionDto unset.
                            if (mergeEntry is ScmHistoryEntry2) {
                            	item.VersionDto = ((ScmHistoryEntry2)mergeEntry).VersionIdentifier;
                            }
                            
                        }
                        historyEntries.Add(item);
                    }
                }
                monitor.Worked(2);
            }
            finally
            {
                // Done runs whether the method returns early, finishes or throws.
                monitor.Done();
            }
        }
 
        /// <summary>
        /// Unpacks the detail record into the separate values the full overload takes.
        /// </summary>
        public static void UpdateItem(HistoryViewItem item, ScmChangeSetWithDetails cs, ComponentWrapper componentWrapper)
        {
            UpdateItem(item, cs.ScmChangeSet, cs.Creator, cs.AddedBy, cs.DateAdded, componentWrapper);
        }
        
        /// <summary>
        /// Fills display fields and builds a fresh ChangeSetWrapper. A null creator leaves the creator name null.
        /// </summary>
        public static void UpdateItem(HistoryViewItem item, ScmChangeSet entry, ScmContributor creator, ScmContributor addedBy, String dateAdded, ComponentWrapper componentWrapper)
        {
            item.CommentImage = GetImageUri(entry.Reasons);
            item.Comment = GetComment(entry.Reasons, entry.Comment, entry.OslcLinks);
            item.Creator = creator == null ? null : creator.Name;
            item.CreationTime = DateLabelProvider.GetDateLabel(entry.DateModified);
            // Planned-for fields are set only for ScmChangeSet2; for other change sets they keep
            // whatever the item already held.
            if (entry is ScmChangeSet2)
            {
                item.PlannedForName = GetPlannedForName(entry as ScmChangeSet2) ;
                item.PlannedForNameImage = GetPlannedForNameImage(entry as ScmChangeSet2);
                item.PlannedForNameImageToolTip = GetPlannedForNameImageTooltip(entry as ScmChangeSet2);
            }
            // Added-by name and added time stay unset when the source gives null.
            if (addedBy != null)
            {
                item.AddedBy = addedBy.Name;
            }
            if (dateAdded != null)
            {
                item.AddedTime = DateLabelProvider.GetDateLabel(dateAdded);
            }
            item.IsCurrent = false;
            
            // One entry per reason, copying its label and location; with no reasons the list is
            // empty rather than null.
            List<WorkItemDataInChangeset> workItemsInfo = new List<WorkItemDataInChangeset>();
            if (entry.Reasons != null && entry.Reasons.Length > 0)
            {
                foreach(ScmReason association in entry.Reasons)
                {
                    WorkItemDataInChangeset workItemInfo = new WorkItemDataInChangeset();
                    workItemInfo.Summary = association.Label;
                    workItemInfo.Location = association.Location;
                    workItemsInfo.Add(workItemInfo);
                }
            }
            // Built after Creator and CreationTime are assigned, because it copies those formatted
            // values from the item.
            item.Wrapper = new ChangeSetWrapper(componentWrapper, entry.ItemId, entry.Comment, entry.AuthorId, item.Creator, item.CreationTime, 
                null, WrapperContext.HISTORY, workItemsInfo);
            item.Wrapper.ViewHint = WrapperViewContext.HISTORY;
            item.ToolTipChanged = true;
        }
 
        /// <summary>
        /// Returns a header line followed by one line per plan, each ending in a newline, or null
        /// when there is no plan array; an empty array yields just the header line.
        /// </summary>
        private static String GetPlannedForNameImageTooltip(ScmChangeSet2 entry)
        {
            StringBuilder sb = new StringBuilder();
            if (entry != null && entry.plannedFor != null)
            {
                sb.AppendLine(ScmUIHistoryViewResources.Planned_For_Message);
                foreach (String plan in entry.plannedFor)
                {
                    sb.AppendLine(plan);
                }
                return sb.ToString();
            }
            return null;
        }
 
        /// <summary>
        /// An info icon appears only with two or more plans, as the name column shows just the
        /// first; zero or one plan gives null.
        /// </summary>
        private static Uri GetPlannedForNameImage(ScmChangeSet2 entry)
        {
            return (entry == null || entry.plannedFor == null || (entry.plannedFor != null && entry.plannedFor.Length <= 1)) ? null : ImagePool.GetImageUri("info.gif", "Objects/");
        }
 
        /// <summary>
        /// Shows the first plan, or an empty string when the array is null or empty.
        /// </summary>
        private static String GetPlannedForName(ScmChangeSet2 entry)
        {
            return (entry == null || entry.plannedFor == null || (entry.plannedFor != null && entry.plannedFor.Length == 0)) ? String.Empty
                : entry.plannedFor[0];
        }
        
        /// <summary>
        /// Returns null when the map is null or has no entry for the id.
        /// </summary>
        public static ScmContributor GetUser(String authorId, IDictionary<String, ScmContributor> userMap)
        {
            if (userMap != null && userMap.ContainsKey(authorId))
            {
                return userMap[authorId];
            }
            return null;
         }
 
        /// <summary>
        /// Precedence: the first reason's label, else the first OSLC link's target comment, else
        /// the change set comment alone, else the no-comment resource text; when work-item text is
        /// used and the change set has its own comment, both are combined through a format
        /// resource.
        /// </summary>
        private static String GetComment(IList<ScmReason> reasons, String changeSetComment, ScmOslcLink[] oslcLinks)
        {
            // The plain change set comment is used alone only when the first reason has no label
            // and the first link has no target comment.
            if (reasons == null || reasons.Count == 0 || string.IsNullOrEmpty(GetLabel(reasons[0])))
            {
                if (oslcLinks == null || oslcLinks.Length == 0 || string.IsNullOrEmpty(oslcLinks[0].TargetComment))
                {
                    return string.IsNullOrEmpty(changeSetComment) ? ScmUIHistoryViewResources.ChangeSetResultInput_item_no_comment : LabelUtil.RemoveControlCharacters(changeSetComment);
                }
            }
            string workItemComment = String.Empty;
            if (reasons != null && reasons.Count > 0)
            {
                // The label is converted from HTML, its entities are decoded and control
                // characters are removed before display.
                workItemComment = LabelUtil.RemoveControlCharacters(HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(GetLabel(reasons[0]))));
            }
            else if (oslcLinks != null && oslcLinks.Length > 0)
            {
                workItemComment = LabelUtil.RemoveControlCharacters(HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(oslcLinks[0].TargetComment)));
            }
            // We need to append the filesystem comment
            if (!String.IsNullOrEmpty(changeSetComment))
            {
                return String.Format(ScmUIHistoryViewResources.ChangeSetResultInput_entry_comment, workItemComment, LabelUtil.RemoveControlCharacters(changeSetComment));
            }
            return workItemComment;
        }
 
        /// <summary>
        /// A null reason or null label becomes an empty string, so callers can test it with
        /// IsNullOrEmpty.
        /// </summary>
        private static string GetLabel(ScmReason association)
        {
            return (association != null) && (association.Label != null) ? association.Label : String.Empty;
        }
 
        /// <summary>
        /// Zero reasons (or null) give the plain change set icon, exactly one gives the plus icon,
        /// and two or more give the many icon.
        /// </summary>
        private static Uri GetImageUri(IList<Object> associations)
        {
            string imageName;
            if (associations == null || associations.Count == 0)
            {
                imageName = "change_obj.gif";
            }
            else if (associations.Count == 1)
            {
                imageName = "chng-plus_obj.gif";
            }
            else
            {
                imageName = "chng-plus-many_obj.gif";
            }
            return ImagePool.GetImageUri(imageName, "Objects/");
        }
 
        public virtual ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection)
        {
            return null;
        }
 
        /// <summary>
        /// The base version matches nothing; ChangeSetsFromComponent overrides it.
        /// </summary>
        public virtual bool IsEqual(IHistoryInput input)
        {
            return false;
        }
 
        
    }
 
}
