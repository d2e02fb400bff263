using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Builds a tree of component working copies from server hierarchy data, flattens it, and finds
    /// or updates every node of a given component. All members are static and the class keeps no
    /// state between calls.
    /// </summary>
    public class SubcomponentsUtil
    {
        /// <summary>
        /// Create a hierarchical view of the source tree based on what we received from the web; 
        /// the actual workspace component passed to us; 
        /// </summary>
        /// <param name="repository">used for returning the correct repository URL associated with the components.</param>
        /// <param name="workspace">It is possible we do not have this in the workspace</param>
        /// <param name="components"></param>
        /// <param name="hierarchy">the sources users can pick from</param>
        /// <returns></returns>
        public static List<IHierarchicalComponentWorkingCopy> CreateComponentHierarchy(
            ITeamRepository repository, Workspace workspace, IList<WorkspaceComponentDTO> components, IList<ComponentHierarchyDTO> hierarchy)
        {
            // Always returns a list and never null. It is empty when both inputs are null or
            // empty, or when every component lacks a baseline.
            List<IHierarchicalComponentWorkingCopy> componentList = new List<IHierarchicalComponentWorkingCopy>();
            // new empty stream with no source selected shows nothing as we don't know what to select by default and 
            // we there's no engine supporting (yet) a view showing everything with nothing being selected. 
            if (hierarchy == null || hierarchy.Count == 0)
            {
                // Without hierarchy data each workspace component becomes a parentless root with
                // no children. Components with a null baseline are dropped because
                // CreateWorkingCopy returns null for them.
                if (components != null && components.Count > 0)
                {
                    foreach (WorkspaceComponentDTO comp in components)
                    {
                        HierarchicalComponentWorkingCopy wrapper = CreateWorkingCopy(repository, workspace, comp, null, null);
                        if (wrapper != null)
                        {
                            componentList.Add(wrapper);
                        }
                    }
                }
            }
            else
            {
                // Massage the data
                Dictionary<String, WorkspaceComponentDTO> compIdToDtoMap = new Dictionary<string, WorkspaceComponentDTO>();
                if (components != null)
                {
                    foreach (WorkspaceComponentDTO comp in components)
                    {
                        // If two DTOs share an ItemId, only the first is kept. Dictionary.Add
                        // would throw on the second.
                        if (!compIdToDtoMap.ContainsKey(comp.ItemId))
                        {
                            compIdToDtoMap.Add(comp.ItemId, comp);
                        }
                    }
                }
                // For each hierarchy entry create top level subtree and add them to the overall list
                // Conversion of a hierarchy DTO into tree of IHierarchicalComponentWorkingCopy

                foreach (ComponentHierarchyDTO hierarchyEntry in hierarchy)
                {
                    // A hierarchy entry whose component has no DTO comes back as a
                    // MissingComponentWorkingCopy rather than null. Only a DTO with a null
                    // baseline yields null here.
                    IHierarchicalComponentWorkingCopy wrapper = RecursivelyCreateHierarchy(repository, workspace, hierarchyEntry, compIdToDtoMap);
                    if (wrapper != null)
                    {
                        // Roots get a null parent explicitly. Code that walks ParentItem upward
                        // relies on null to mark the top of the tree.
                        wrapper.ParentItem = null;
                        componentList.Add(wrapper);
                    }
                }
            }
            return componentList;
        }

        /// <summary>
        /// Returns every descendant below parent, not only the direct children. Each child comes
        /// after its own descendants. The result never includes parent itself, and a node without
        /// sub-items yields a new empty list rather than null.
        /// </summary>
        public static List<IHierarchicalComponentWorkingCopy> GetAllChildComponents(IHierarchicalComponentWorkingCopy parent, bool excludeMissing)
        {
            if (parent.HasSubItems)
            {
                List<IHierarchicalComponentWorkingCopy> children = new List<IHierarchicalComponentWorkingCopy>();
                GetAllChildComponents(parent, children, excludeMissing);
                return children;
            }
            else
            {
                return new List<IHierarchicalComponentWorkingCopy>(0);
            }
        }

        /// <summary>
        /// Given a hierarchical representation of component subtrees, convert it into a flat list of components, used
        /// for computing change status information.
        /// </summary>
        /// <param name="componentTree">root of hierarchical representation</param>
        /// <returns></returns>
        public static List<ComponentWorkingCopy> ConvertComponentTreeToFlatList(List<IHierarchicalComponentWorkingCopy> componentTree)
        {
            // Uniqueness comes from List.Contains, which uses Equals. The check is linear, so
            // flattening n nodes costs O(n²) comparisons.
            List<ComponentWorkingCopy> allComponents = new List<ComponentWorkingCopy>(); // all unique components within the hierarchy.
            foreach (IHierarchicalComponentWorkingCopy rootItem in componentTree)
            {
                // Missing components are skipped together with their whole subtree, so the flat
                // list holds only HierarchicalComponentWorkingCopy instances.
                AddSubcomponentsToList(rootItem, allComponents);
            }
            
            return allComponents;
        }
        /// <summary>
        /// Given a component "paste" an instance back into the tree so we can show changes in all affected areas
        ///  of the tree even if the component doesn't explicitly appear in the tree.
        ///  The method will shortcircuit on cycles.
        /// </summary>
        /// <param name="componentTree"></param>
        /// <param name="componentToMatch"></param>
        /// <returns></returns>
        public static List<IHierarchicalComponentWorkingCopy> FindAllOccurencesOfSubcomponent(List<IHierarchicalComponentWorkingCopy> componentTree, IHierarchicalComponentWorkingCopy componentToMatch)
        {
            // A match outside a cycle is returned without searching below it. A match inside a
            // cycle is searched further so deeper occurrences are found too.
            List<IHierarchicalComponentWorkingCopy> matches = new List<IHierarchicalComponentWorkingCopy>();
            RecursivelyFindAllOccurencesOfSubcomponent(componentTree, componentToMatch, matches);
            return matches;
        }

        /// <summary>
        /// Every node equal by ItemId to affected is updated from affected. Missing components and
        /// everything beneath them are left untouched.
        /// </summary>
        public static void UpdateAllAffectedNodesInTree(List<IHierarchicalComponentWorkingCopy> componentTree, ComponentWorkingCopy affected)
        {
            foreach (IHierarchicalComponentWorkingCopy rootItem in componentTree)
            {
                RecursivelyVisitComponentsToUpdate(rootItem, affected);
            }
        }

        #region Private implementation

        /// <summary>
        /// Builds depth first: all children are created before their parent. The parent wrapper
        /// takes the finished child list, so its ParentItem links can only be set once the parent
        /// exists. Recursion depth equals the depth of the hierarchy DTO.
        /// </summary>
        private static IHierarchicalComponentWorkingCopy RecursivelyCreateHierarchy(
                ITeamRepository repository, Workspace workspace, ComponentHierarchyDTO hierarchyDto,
                Dictionary<String, WorkspaceComponentDTO> compIdToDtoMap)
        {
            // Is this a leaf node in the tree? Create a leaf node only
            if (hierarchyDto.Subcomponents == null || hierarchyDto.Subcomponents.Length == 0)
            {
                /* The dto has two representations, one where it represents the state of the component at the time of the last call to load,
                 * and one that represents it's state at the time of the last call to refresh (sync).  In this method we will use the state at 
                 * the time of the last refresh.  
                 */
                WorkspaceComponentDTO compRefreshDto = compIdToDtoMap.ContainsKey(hierarchyDto.ComponentItemId) ? compIdToDtoMap[hierarchyDto.ComponentItemId] : null;

                // If the id is not in the map, the component is managed by the hierarchy but not
                // loaded here. It then becomes a placeholder node rather than being dropped.
                if (compRefreshDto != null)
                {
                    // Leaves get a null subcomponent list rather than an empty one.
                    HierarchicalComponentWorkingCopy leaf = CreateWorkingCopy(repository, workspace, compRefreshDto, null, hierarchyDto);
                    return leaf;
                }
                else
                {
                    MissingComponentWorkingCopy leaf = CreateMissingComponent(repository, workspace, hierarchyDto);
                    return leaf;
                }
            }

            // This is a subtree; go depth first and create list of subcomponents
            List<IHierarchicalComponentWorkingCopy> subcomponents = new List<IHierarchicalComponentWorkingCopy>(hierarchyDto.Subcomponents.Length);
            // Children are built in DTO order, so sibling order in the tree matches the server
            // data.
            foreach (ComponentHierarchyDTO subhierarchyDto in hierarchyDto.Subcomponents)
            {
                IHierarchicalComponentWorkingCopy subcomponenWrapper = RecursivelyCreateHierarchy(repository, workspace, subhierarchyDto, compIdToDtoMap);
                // A child whose DTO has no baseline is omitted. This makes the subcomponent count
                // smaller than Subcomponents.Length.
                if (subcomponenWrapper != null)
                {
                    subcomponents.Add(subcomponenWrapper);
                }
            }

            // Now create a new entry and hook up the subcomponents, same as with the 'leaf' case, except add a list of subcomponents
            WorkspaceComponentDTO dto = compIdToDtoMap.ContainsKey(hierarchyDto.ComponentItemId) ? compIdToDtoMap[hierarchyDto.ComponentItemId] : null;
            IHierarchicalComponentWorkingCopy mainComponentWrapper;

            // This uses the same DTO lookup as the leaf case. A component that appears in several
            // places of the hierarchy therefore gets a separate wrapper at each place, all built
            // from the same DTO.
            if (dto != null)
            {
                // If dto has a null baseline this returns null, and the children below are then
                // given a null parent.
                mainComponentWrapper = CreateWorkingCopy(repository, workspace, dto, subcomponents, hierarchyDto);
            }
            else
            {
                //This component is managed, but not loaded in the sandbox.
                mainComponentWrapper = CreateMissingComponent(repository, workspace, hierarchyDto);
            }

            // Back-links are set after construction because the parent wrapper only exists once
            // its child list is complete.
            foreach (IHierarchicalComponentWorkingCopy subcomponent in subcomponents)
            {
                subcomponent.ParentItem = mainComponentWrapper;
            }

            return mainComponentWrapper;
        }

        private static void AddSubcomponentsToList(IHierarchicalComponentWorkingCopy parent, List<ComponentWorkingCopy> allComponents)
        {
            // A missing component stops the walk, so nothing beneath it is added even if those
            // nodes are loaded.
            if (parent as MissingComponentWorkingCopy != null)
            {
                return;
            }

            if (parent as HierarchicalComponentWorkingCopy != null)
            {
                // A node already in the list is not descended into again. Repeated subtrees are
                // therefore visited once, and a node that reappears under itself cannot recurse
                // forever.
                if (!allComponents.Contains(parent as HierarchicalComponentWorkingCopy))
                {
                    allComponents.Add(parent as HierarchicalComponentWorkingCopy);
                    if (parent.HasSubItems)
                    {
                        foreach (IHierarchicalWorkingCopy child in parent.SubItems)
                        {
                            // Children that are not IHierarchicalComponentWorkingCopy reach the
                            // recursive call as null. Both type checks then fail and the call does
                            // nothing.
                            AddSubcomponentsToList(child as IHierarchicalComponentWorkingCopy, allComponents);
                        }
                    }
                }
                else
                {
                    return;
                }
            }
        }

        private static void GetAllChildComponents(IHierarchicalComponentWorkingCopy parent, List<IHierarchicalComponentWorkingCopy> children, bool excludeMissing)
        {
            if (parent.HasSubItems)
            {
                foreach (IHierarchicalWorkingCopy child in parent.SubItems)
                {
                    // If excludeMissing is true, a missing child and its whole subtree are
                    // skipped. If it is false, every child is included.
                    if (!(child is MissingComponentWorkingCopy) || !excludeMissing)
                    {
                        // Descendants are added before the child itself. For A→B→C,
                        // GetAllChildComponents(A) yields [C, B].
                        if (child.HasSubItems)
                        {
                            GetAllChildComponents(child as IHierarchicalComponentWorkingCopy, children, excludeMissing);
                        }
                        children.Add(child as IHierarchicalComponentWorkingCopy);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively find all occurences of a match to a component in the hierarchical tree, 
        /// and stop at cycles.
        /// </summary>
        /// <param name="componentTree"></param>
        /// <param name="componentToMatch"></param>
        /// <param name="matches"></param>
        private static void RecursivelyFindAllOccurencesOfSubcomponent(List<IHierarchicalComponentWorkingCopy> componentTree, IHierarchicalComponentWorkingCopy componentToMatch, List<IHierarchicalComponentWorkingCopy> matches)
        {
            foreach (IHierarchicalComponentWorkingCopy rootItem in componentTree)
            {
                bool cancelRecurring = false;
                // The match uses Equals on the working copies, so results depend on how those
                // types define equality.
                if (rootItem.Equals(componentToMatch))
                {
                    matches.Add(rootItem);
                    // Outside a cycle, a matched node's subtree cannot contain another occurrence
                    // worth reporting, so descent stops. Inside a cycle the walk continues below
                    // the match.
                    if (!rootItem.InCycle)
                    {
                        cancelRecurring = true;
                    }
                }
                if (rootItem.HasSubItems && !cancelRecurring)
                {
                    // Sub-items are cast to the component interface. Items of another type become
                    // null entries, and calling Equals on them would throw.
                    RecursivelyFindAllOccurencesOfSubcomponent(rootItem.SubItems.Select<IHierarchicalWorkingCopy, IHierarchicalComponentWorkingCopy>(s => s as IHierarchicalComponentWorkingCopy).ToList(), componentToMatch, matches);
                }
            }
        }
        /// <summary>
        /// A string-id variant over general working copies. Baseline nodes are compared by
        /// ComponentId and all other nodes by ItemId. Each level returns a new list that is merged
        /// into its caller's.
        /// </summary>
        public static List<IHierarchicalWorkingCopy> RecursivelyFindAllOccurencesOfSubcomponent(List<IHierarchicalWorkingCopy> componentTree, String componentId)
        {
            List<IHierarchicalWorkingCopy> matches = new List<IHierarchicalWorkingCopy>();
            foreach (IHierarchicalWorkingCopy rootItem in componentTree)
            {
                bool cancelRecurring = false;
                // For a baseline node, ItemId identifies the baseline rather than the component,
                // so ComponentId is used for the comparison.
                if ((rootItem is HierarchicalBaselineWorkingCopy ? (rootItem as HierarchicalBaselineWorkingCopy).ComponentId : rootItem.ItemId).Equals(componentId))
                {
                    matches.Add(rootItem);
                    // This follows the same cycle rule as the private overload: descent stops at a
                    // match unless the node is in a cycle.
                    if (!rootItem.InCycle)
                    {
                        cancelRecurring = true;
                    }
                }
                if (rootItem.HasSubItems && !cancelRecurring)
                {
                    matches.AddRange(RecursivelyFindAllOccurencesOfSubcomponent(rootItem.SubItems, componentId));
                }
            }
            return matches;
        }

        private static HierarchicalComponentWorkingCopy CreateWorkingCopy(
                ITeamRepository repository, Workspace workspace, WorkspaceComponentDTO wsComp, List<IHierarchicalComponentWorkingCopy> subcomponents,
                ComponentHierarchyDTO hierarchyDto)
        {
            // Returns null for a null DTO or for a DTO without a baseline. Callers treat null as
            // "leave this node out".
            if (wsComp == null)
            {
                return null;
            }
            BaselineDTO baseline = wsComp.Baseline;
            if (baseline != null)
            {
                // DefersTo is optional. When it is absent, the visibility carries a null defers-to
                // id.
                SourceArtifactVisibility vis = new SourceArtifactVisibility(wsComp.ReadScope.ReadScope, 
                    wsComp.ReadScope.DefersTo == null ? null : wsComp.ReadScope.DefersTo.ItemId);
                // ReadScope and Owner are dereferenced without checks, so a DTO lacking either
                // throws here.
                return new HierarchicalComponentWorkingCopy(wsComp.ItemId, wsComp.Name, workspace,
                        repository, wsComp.Owner.ItemId, baseline.Id, baseline.Name, wsComp.AtBaseline, vis, subcomponents, hierarchyDto);
            }
            else
            {
                // It is possible a CBM dependency on a ghost baseline has leaked to the UI.
                // this can occur if a proposed baseline is left dangling and a) the changeset was deleted, or
                // b) someone added it as a dependency, then removed it but is still viewing properties page, and performs an invalid "save".
                // so we should ignore anything we see without a baseline.  No point in leaking the data into the UI as no one 
                // can possibly know what it is or what to do with it.
                RTCTrace.Msg(TraceLevel.Warning, "Null baseline info for component " + wsComp.Name);
                return null;
            }
        }

        /// <summary>
        /// Placeholder for a component named in the hierarchy but without a workspace DTO. It only
        /// carries the hierarchy entry.
        /// </summary>
        private static MissingComponentWorkingCopy CreateMissingComponent(ITeamRepository repository, Workspace workspace, ComponentHierarchyDTO hierarchyDto)
        {
            return new MissingComponentWorkingCopy(repository, workspace, hierarchyDto);
        }

       /// <summary>
        /// RecursivelyVisitComponentsToUpdate
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="affected"></param>
        private static void RecursivelyVisitComponentsToUpdate(IHierarchicalComponentWorkingCopy parent, ComponentWorkingCopy affected)
        {
            // Missing components have no master copy to update, so they and their subtrees are
            // skipped.
            if(parent as MissingComponentWorkingCopy !=  null)
            {
                return;
            }
            if (parent as HierarchicalComponentWorkingCopy != null)
            {
                // Matching is by ItemId, so every wrapper of the same component in the tree is
                // updated, wherever it appears.
                if (parent.ItemId.Equals(affected.ItemId))
                {
                    (parent as HierarchicalComponentWorkingCopy).UpdatePropertiesUsingMasterCopy(affected);
                    // If we know we are in a cycle there is no need to traverse further subtree.
                    if (!parent.InCycle)
                    {
                        // Outside a cycle, nothing below a matched node needs updating. Inside a
                        // cycle the walk continues so nested occurrences are refreshed too.
                        return;
                    }
                }
                if (parent.HasSubItems)
                {
                    foreach (IHierarchicalWorkingCopy child in parent.SubItems)
                    {
                        RecursivelyVisitComponentsToUpdate(child as IHierarchicalComponentWorkingCopy, affected);
                    }
                }
            }
        }
        #endregion
    }
}
