/*
 * Gathers pending component edits into separate lists: baselined components and components from
 * another workspace to add, components to delete or rename, owner changes and new component names.
 * It also carries two flags. Each list is created empty with the object and exposed only through a
 * getter. Callers therefore fill and clear the same list instance rather than replacing it.
 */
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.vs.@internal.service;
using com.ibm.team.vs.@internal.service.dto;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.editors
{
	public class ComponentEditChanges
	{

		private List<BaselinedComponent> baselinedComponentsToBeAdded = new List<BaselinedComponent>();
		private List<ComponentWorkingCopy> componentsToBeDeleted = new List<ComponentWorkingCopy>();
        private List<ComponentWorkingCopy> renamedComponents = new List<ComponentWorkingCopy>();
		private List<ComponentWorkingCopy> componentsToBeAddedFromAnotherWorkspace = new List<ComponentWorkingCopy>();
		private List<ComponentOwnerChange> componentsThatChangedOwner = new List<ComponentOwnerChange>();
		/// <summary>
		/// Unlike the other lists, this one holds plain strings rather than working copies or
		/// wrapper objects.
		/// </summary>
		private List<string> newComponents = new List<string>();

		/// <summary>
		/// Starts true, so edits count as hierarchical unless a caller turns the flag off.
		/// </summary>
		private bool hierarchicalOperation = true;

		public ComponentEditChanges()
		{
			// A new object has no changes recorded. Adding to the lists does not update this flag,
			// so it stays false until it is set explicitly.
			this.ComponentChangesPresent = false;
		}

		public List<BaselinedComponent> BaselinedComponentsToBeAdded
		{
			get { return baselinedComponentsToBeAdded; }
		}

		public List<ComponentWorkingCopy> ComponentsToBeDeleted
		{
			get { return componentsToBeDeleted; }
		}

        public List<ComponentWorkingCopy> RenamedComponents
        {
            get { return renamedComponents; }
        }

		public List<ComponentWorkingCopy> ComponentsToBeAddedFromAnotherWorkspace
		{
			get { return componentsToBeAddedFromAnotherWorkspace; }
		}

		public List<ComponentOwnerChange> ComponentsThatChangedOwner
		{
			get { return componentsThatChangedOwner; }
		}

		public List<string> NewComponents
		{
			get { return newComponents; }
		}

		public bool ComponentChangesPresent{ get; set; }

		public bool HierarchicalOperation
		{
			get { return hierarchicalOperation; }
			set { hierarchicalOperation = value; }
		}
	}

	/// <summary>
	/// Pairs one component with its previous owner id and its new owner. The new owner is held in
	/// three separately typed properties: contributor, team area and project area.
	/// </summary>
	public class ComponentOwnerChange
	{
		public ComponentWorkingCopy Component { get; set; }
		public string OldOwnerId { get; set; }

		public ContributorDTO OwningContributor { get; set; }
		public TeamAreaWorkingCopy OwningTeamArea { get; set; }
		public ProjectAreaWorkingCopy OwningProjectArea { get; set; }
	}
}
