/*
 * Tags the kind of each node in an SCM tree: project areas, workspaces, streams, components,
 * change sets, snapshots, baselines, query and folder nodes, info, and nodes named only by command
 * handlers. DEFAULT comes first, so default(ScmTreeItemType) is DEFAULT.
 */
using System.Windows;

namespace com.ibm.team.scm.ui.util
{
    public enum ScmTreeItemType
    {
        DEFAULT,
        PROJECT_AREA,
        WORKSPACE, 
        STREAMS, 
        STREAM, 
        STREAM_NOT_CONNECTED,
        COMPONENT, 
        CHANGESET, 
        WORKSPACE_GROUP,
        COMPONENT_FOLDER, 
        CONTAINER,
        SNAPSHOT,
        BASELINE,
        SCM_QUERY_STREAM_ITEM,
        SCM_SNAPSHOT_QUERY_ITEM,
        SCM_BASELINE_QUERY_ITEM,
        SCM_QUERIES_FOLDER,
        SCM_SUSPENDED_CS_FOLDER,
        INFO,
        // Named by SCMUILibraryCommandHandlers (repository node, all-components/all-workspaces
        // nodes, query-managed nodes); no data provider creates them.
        REPOSITORY,
        ALLCOMPONENTS,
        ALLWORKSPACES,
        QUERYMANAGED_ATTRIBUTES,
        QUERYMANAGED_ITEM,
    }
}
