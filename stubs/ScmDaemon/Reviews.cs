// Stand-in daemon: code reviews of change sets (Submit for review: SubmitForReview, and the
// CodeReviewTargetStream its handler and wizard ask per work item), written from their callers
// (SubmitChangeSetForReviewHandler, SubmitChangeSetForReviewOperation, FilesystemWorkItemClient).
// The store keeps one review per work item: its change sets, the stream it targets (the
// one the request names, else the flow target of the change sets' workspace, which the handler
// hands the wizard), its reviewers, comment, approval subject and due date as sent. Out-of-sync
// sandboxes stop a submission as a deliver's do; unreachable work items (those the login's server
// doesn't answer) stop it unless the handler says "continue"; suspending the change sets is the
// suspend of ChangeSetJobs.cs, whose pending changes stop it, answered as configurations with
// unchecked-in changes. The stand-in work item service keeps no comments or approvals, so the
// review is not written to the server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScmDaemon
{
    public static partial class Program
    {
        public class Review
        {
            public string RepositoryUrl, TargetStreamId, Comment, ApprovalSubject;
            public long? DueDate;
            public List<string> ChangeSets = new List<string>(), Reviewers = new List<string>();
        }

        static object SubmitForReview(Dictionary<string, List<string>> p)
        {
            var outOfSync = HandleOutOfSync(p);
            if (outOfSync != null) return outOfSync;
            var workItems = Objects(p, "workItemIds");
            var reached = workItems.Where(Reachable).ToList();
            var result = new Dictionary<string, object> { { "cancelled", false }, { "workItemResult", new Dictionary<string, object>
                { { "numberOfUnreachableWorkItems", workItems.Count - reached.Count }, { "totalWorkItems", workItems.Count } } } };
            if (reached.Count < workItems.Count && !Instruction(Objects(p, "workItemHandler").FirstOrDefault(), "unreachableWorkItemInstruction", "continue"))
            {
                result["cancelled"] = true;
                return result;
            }
            var sources = Objects(p, "changeSetsToReview");
            foreach (var source in Flag(p, "suspendChangeSets") ? sources : new List<Dictionary<string, object>>())
            {
                var ws = Obj(source, "source");
                if (!Flag(LeaveWorkspace(ws, Strs(source, "changeSetIds"), Objects(p, "pendingChangesHandler").FirstOrDefault(), true), "cancelled")) continue;
                result["cancelled"] = true;
                result["configurationsWithUncheckedInChanges"] = new[] { new Dictionary<string, object> { { "workspaceItemId", Str(ws, "workspaceItemId") } } };
                return result;
            }
            UpdateStore(s =>
            {
                var from = Ws(s, Obj(sources.FirstOrDefault(), "source"));
                var target = Ws(s, new Dictionary<string, object> { { "repositoryUrl", from?.RepositoryUrl }, { "workspaceItemId", One(p, "codeReviewTargetStreamId") ?? from?.FlowTargetId } });
                foreach (var wi in reached)
                {
                    string key = WsKey(Str(wi, "repositoryUri"), Str(wi, "workItemId"));
                    if (!s.Reviews.TryGetValue(key, out var review)) s.Reviews[key] = review = new Review();
                    review.ChangeSets.AddRange(sources.SelectMany(x => Strs(x, "changeSetIds")).Where(id => !review.ChangeSets.Contains(id)));
                    review.RepositoryUrl = target?.RepositoryUrl;
                    review.TargetStreamId = target?.ItemId;
                    review.Reviewers = Strs(Objects(p, "reviewers").FirstOrDefault(), "contributorItemIds");
                    review.Comment = One(p, "workItemComment");
                    review.ApprovalSubject = One(p, "approvalSubject");
                    review.DueDate = One(p, "dueDate") == null ? (long?)null : long.Parse(One(p, "dueDate"));
                }
            });
            return result;
        }

        // A work item the login's server answers.
        static bool Reachable(Dictionary<string, object> workItem)
        {
            try { ServerWorkItem(Str(workItem, "repositoryUri"), Str(workItem, "workItemId"), out _); return true; }
            catch (Exception) { return false; }
        }

        // The stream of the work item's review (as ScmWorkspace, its owner as an ScmHandle), or none
        // while the work item has no review.
        static object CodeReviewTargetStream(Dictionary<string, List<string>> p)
        {
            Store s = ReadStore();
            if (!s.Reviews.TryGetValue(WsKey(One(p, "repositoryUrl"), One(p, "workItemId")), out var review) || review.TargetStreamId == null) return null;
            var w = Ws(s, new Dictionary<string, object> { { "repositoryUrl", review.RepositoryUrl }, { "workspaceItemId", review.TargetStreamId } });
            string type = Str(w.Owner, "com.ibm.team.repository.typeName") ?? "";
            return new Dictionary<string, object>
            {
                { "name", w.Name }, { "description", w.Description }, { "itemId", w.ItemId }, { "stream", w.Stream },
                { "owner", w.Owner == null ? null : Typed("com.ibm.team.scm.rich.rest.dto:ScmHandle", new Dictionary<string, object> { { "itemId", Str(w.Owner, "itemId") },
                    { "itemType", type.Substring(type.LastIndexOf('.') + 1) }, { "itemNamespace", type.Substring(0, Math.Max(0, type.LastIndexOf('.'))) } }) },
            };
        }
    }
}
