// Stand-in work item services, part two (a partial of WorkItemServices): the editor presentation
// of work items, written from the client's callers only (WorkItemClient.GetEditorPresentation
// and the EditorPresentationDTO its callers read: pages, their sections, their presentations'
// ids). It keeps the editor presentation a test declares for a work item type of a project area
// (editor id, and per page its sections, per section its presentation ids) and answers
// IWorkItemRestService/EditorPresentation for a work item (itemId: the presentation of its
// type) or for a new one (projectAreaItemId and typeId).
using System.Collections.Generic;
using System.Linq;

namespace Stubs
{
    public partial class WorkItemServices
    {
        // project area id + "/" + type id -> editor id and pages
        private readonly Dictionary<string, KeyValuePair<string, string[][][]>> presentations = new Dictionary<string, KeyValuePair<string, string[][][]>>();

        /// <summary>
        /// Declares the editor of a work item type of a project area: its id and its pages, each a
        /// list of sections, each a list of presentation ids.
        /// </summary>
        public void AddEditorPresentation(string projectAreaId, string typeId, string editorId, params string[][][] pages)
        {
            lock (stateLock)
            {
                presentations[projectAreaId + "/" + typeId] = new KeyValuePair<string, string[][][]>(editorId, pages);
            }
        }

        private ServiceAnswer GetEditorPresentation(ServiceCall call)
        {
            string area = call.Parameters["projectAreaItemId"], type = call.Parameters["typeId"];
            lock (stateLock)
            {
                StoredWorkItem item;
                if (!string.IsNullOrEmpty(call.Parameters["itemId"]))
                {
                    if (!workItems.TryGetValue(call.Parameters["itemId"], out item))
                    {
                        return ServiceAnswer.Error(404, "ItemNotFoundException", "No work item " + call.Parameters["itemId"]);
                    }
                    item.Attributes.TryGetValue("projectArea", out area);
                    item.Attributes.TryGetValue("workItemType", out type);
                }
                KeyValuePair<string, string[][][]> editor;
                if (!presentations.TryGetValue(area + "/" + type, out editor))
                {
                    return ServiceAnswer.Error(404, "ItemNotFoundException", "No editor presentation for type " + type + " of " + area);
                }
                return ServiceAnswer.Value(new JsonObject().Typed(RestDto, "EditorPresentationDTO").Add("id", editor.Key)
                    .Add("pages", editor.Value.Select(page => (object)new JsonObject().Typed(RestDto, "PagePresentationDTO")
                        .Add("sections", page.Select(section => (object)new JsonObject().Typed(RestDto, "SectionPresentationDTO")
                            .Add("presentations", section.Select(id => (object)new JsonObject().Typed(RestDto, "PresentationDTO").Add("presentationId", id)).ToList())).ToList())).ToList()));
            }
        }
    }
}
