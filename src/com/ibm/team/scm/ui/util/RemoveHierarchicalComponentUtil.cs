using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util
{
    public class RemoveHierarchicalComponentUtil
    {
        /// <summary>
        /// Returns each selected hierarchical component followed by all of its descendants. Plain
        /// components are dropped, and the result can contain the same component more than once
        /// when selections overlap.
        /// </summary>
        public static List<HierarchicalComponentWorkingCopy> ExpandSelectionToIncludeSubcomponents(List<ComponentWorkingCopy> selectedComponents)
        {
            List<HierarchicalComponentWorkingCopy> expandedSelection = new List<HierarchicalComponentWorkingCopy>(selectedComponents.Count);
            foreach (ComponentWorkingCopy component in selectedComponents)
            {
                if (component is HierarchicalComponentWorkingCopy)
                {
                    HierarchicalComponentWorkingCopy comp = component as HierarchicalComponentWorkingCopy;
                    expandedSelection.Add(comp);
                    if (comp.HasSubItems)
                    {
                        List<IHierarchicalComponentWorkingCopy> childComponents = SubcomponentsUtil.GetAllChildComponents(comp, true);
                        expandedSelection.AddRange(
                            childComponents.Select(delegate(IHierarchicalComponentWorkingCopy subcomponent)
                            {
                                // A child that is not a HierarchicalComponentWorkingCopy becomes a
                                // null entry here, and later steps tolerate nulls.
                                return subcomponent as HierarchicalComponentWorkingCopy;
                            }));
                    }
                }
            }
            return expandedSelection;
        }

        /// <summary>
        /// Checks whether at least one subcomponent selected for deletion does not have its parent selected as well.
        /// </summary>
        /// <param name="selection">The entire selection</param>
        /// <param name="candidatesForDeletion">All components selected for deletion</param>
        /// <param name="firstDeleteCandidateWithoutParent">The first subcomponent which does not have its parent selected as well, 
        /// or null if there isn't one</param>
        /// <returns>True if at least one subcomponent has no parent, false otherwise</returns>
        public static bool IsSubcomponentBeingDeletedWithoutParent(List<ComponentWorkingCopy> selection, 
            List<HierarchicalComponentWorkingCopy> candidatesForDeletion,
            out HierarchicalComponentWorkingCopy firstDeleteCandidateWithoutParent)
        {
            firstDeleteCandidateWithoutParent = null;
            foreach (ComponentWorkingCopy selectedComponent in selection)
            {
                if (selectedComponent is HierarchicalComponentWorkingCopy)
                {
                    IHierarchicalWorkingCopy parent = (selectedComponent as HierarchicalComponentWorkingCopy).ParentItem;
                    // Only a hierarchical-component parent counts as a missing parent, so
                    // top-level components under a stream never trip this check.
                    if (parent is HierarchicalComponentWorkingCopy && 
                        !candidatesForDeletion.Contains(parent as HierarchicalComponentWorkingCopy))
                    {
                        firstDeleteCandidateWithoutParent = selectedComponent as HierarchicalComponentWorkingCopy;
                        return true;                  
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Some subcomponents that have been selected for deletion actually have an ancestor component elsewhere in the view, 
        /// e.g., each subcomponent appears one time under the stream it is deployed to and another time under the component that 
        /// it is included into. In this case, we should exclude such subcomponents from the deletion, as it only wants to delete 
        /// one instance when they are removed (deleting one would delete all the appearances).
        /// 
        /// Here is how this works. Each of the candidates selected for removal is compared with all of the other candidates, 
        /// how many times does the id of that candidate appear. If we are selecting no duplicates (by this we mean where there 
        /// is an instance of that candidate with one of its parents also selected), then the number of times the id appears in 
        /// the entire hierarchy is the same as the number of times it appears in our candidate list.  However, if there is 
        /// duplication, the number of instances will be greater in the entire hierarchy than in our candidates list.  
        /// 
        /// We must be careful to remove all instances of these subcomponents from the deletion though - don't only exclude the 
        /// first occurrence!
        /// 
        /// Note that we don't know whether any of the duplicate candidates has the other as a parent, the only thing we know 
        /// is that the same id appears more times than there were candidates in the tree as a whole, therefore, one of the 
        /// candidates (any one of them) must have another as its parent.
        /// </summary>
        /// <param name="allComponents">All of the components visible in the tree</param>
        /// <param name="candidatesForDeletion">The components to be deleted</param>
        public static void ExcludeSubcomponentsThatCantBeDeleted(List<IHierarchicalComponentWorkingCopy> allComponents, List<HierarchicalComponentWorkingCopy> candidatesForDeletion)
        {
            // An empty candidate list is left untouched.
            if (candidatesForDeletion.Count > 0)
            {
                List<String> candidateComponentIds = new List<String>(candidatesForDeletion.Count);

                List<String> compsToExcludeFromDeletion = new List<String>(); // used to list the items where the id appears, so that later we can exclude them
                List<HierarchicalComponentWorkingCopy> newCandidatesForDeletion;

                // first build up the list of all of the ids we have selected
                foreach (HierarchicalComponentWorkingCopy candidate in candidatesForDeletion)
                {
                    if (candidate != null)
                    {
                        candidateComponentIds.Add(candidate.ItemId);
                    }
                }
                // Sorting groups equal ids next to each other, so each id's count in the list is
                // the length of its run. For example, ids [a,b,a] become [a,a,b], giving a count
                // of 2 for a.
                candidateComponentIds.Sort();

                // The index advances by the run length inside the branch. An id already excluded
                // is never seen again because i always lands on the start of a new run, so the
                // loop cannot stall.
                for (int i = 0; i < candidateComponentIds.Count; )
                {
                    String compId = candidateComponentIds[i];
                    if (!compsToExcludeFromDeletion.Contains(compId))
                    {
                        int nextIndex = i + 1;
                        while (nextIndex < candidateComponentIds.Count && candidateComponentIds[nextIndex].Equals(compId))
                        {
                            nextIndex++;
                        }
                        int numOccurrencesInList = nextIndex - i;
                        // if that id occurs more often in the entire view than in the list, 
                        // it also appears elsewhere in the view.
                        List<HierarchicalComponentWorkingCopy> allOccurrencesOfComp = FindAllComponentsMatchingId(allComponents, compId);

                        // If an id appears 3 times in the whole view but only twice among the
                        // candidates, it also lives elsewhere in the view, so every candidate with
                        // that id is dropped.
                        if (allOccurrencesOfComp.Count > numOccurrencesInList)
                        {
                            // add to the list of duplicates (for exclusion later)
                            compsToExcludeFromDeletion.Add(compId);
                        }

                        i = i + numOccurrencesInList;
                    }
                }

                // now exclude everything that has an ID in our list of duplicates
                foreach (String compId in compsToExcludeFromDeletion)
                {
                    // RemoveAll takes out every occurrence of the id, not only the first one.
                    candidatesForDeletion.RemoveAll(
                            delegate(HierarchicalComponentWorkingCopy component)
                            {
                                return component != null && compId.Equals(component.ItemId);
                            });
                }

                // The copy lets the list be rebuilt in place. Callers holding
                // candidatesForDeletion then see a list with duplicates removed and its first-seen
                // order kept.
                newCandidatesForDeletion = new List<HierarchicalComponentWorkingCopy>(candidatesForDeletion);

                // remove duplicates - a parent and a subcomponent might both have been selected
                candidatesForDeletion.Clear();
                foreach (HierarchicalComponentWorkingCopy component in newCandidatesForDeletion)
                {
                    if (!candidatesForDeletion.Contains(component))
                    {
                        candidatesForDeletion.Add(component);
                    }
                }
            }
        }

        /// <summary>
        /// Scours the entire view (entire tree of components) for components with the given Id and returns them in a 
        /// list of HierarchicalComponentWorkingCopy objects.
        /// </summary>
        /// <param name="allComponents">The entire view (all of the components)</param>
        /// <param name="itemId">The component Id we are looking for</param>
        /// <returns>The list of all of the instances, possibly empty, if there are none.</returns>
        private static List<HierarchicalComponentWorkingCopy> FindAllComponentsMatchingId(List<IHierarchicalComponentWorkingCopy> allComponents,
            String itemId)
        {
            List<HierarchicalComponentWorkingCopy> matches = new List<HierarchicalComponentWorkingCopy>();

            foreach(IHierarchicalComponentWorkingCopy component in allComponents)
            {
                if (component is HierarchicalComponentWorkingCopy)
                {
                    RecursivelyFindAllComponentsMatchingId(component as HierarchicalComponentWorkingCopy, 
                        itemId, matches);
                }
            }

            return matches;
        }

        /// <summary>
        /// Recursively adds components with the given itemId to the matches list.  This is called from FindAllComponentsMatchingId.
        /// </summary>
        /// <param name="parent">The component to check the ID of, this parameter gets re-assigned to successive subcomponents as 
        /// the method is recursively called</param>
        /// <param name="itemId">The component ID we are looking for</param>
        /// <param name="matches">The matches we have already found</param>
        private static void RecursivelyFindAllComponentsMatchingId(HierarchicalComponentWorkingCopy parent, 
            String itemId, List<HierarchicalComponentWorkingCopy> matches)
        {
            if(parent == null)
            {
                return;
            }

            // This assumes every visited component has a non-null ItemId.
            if(parent.ItemId.Equals(itemId))
            {
                matches.Add(parent);
                // only a component that is in a cycle can contain itself again,
                // so the subcomponents need to be searched only in that case.
                if(!parent.InCycle)
                {
                    return;
                }
            }

            if(parent.HasSubItems)
            {
                foreach (IHierarchicalWorkingCopy subComp in parent.SubItems)
                {
                    // Non-hierarchical subitems become null and are ignored by the null check at
                    // the top.
                    RecursivelyFindAllComponentsMatchingId(subComp as HierarchicalComponentWorkingCopy, itemId, matches);
                }

            }

        }

    }
}
