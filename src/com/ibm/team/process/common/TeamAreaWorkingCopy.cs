/*
 * Represents one team area as a node in a tree. Each node knows its project-area working copy, an
 * optional parent team area, its repository and a list of children. Name, ItemId and Archived are
 * fixed at construction, while the links and Repository stay settable. Adding or removing a child
 * changes only this node's list and does not touch the child's own parent links.
 */
namespace com.ibm.team.process.common
{
    using com.ibm.team.repository.common;
    using com.ibm.team.vs.@internal.service.dto;
    using System;
    using System.Collections.Generic;

    public class TeamAreaWorkingCopy
    {
        ProjectAreaWorkingCopy parentProjectArea;

        TeamAreaWorkingCopy parentTeamArea;

        ITeamRepository repository;

        /// <summary>
        /// Starts empty; the Children setter can replace it with another list, including null.
        /// </summary>
        List<TeamAreaWorkingCopy> children = new List<TeamAreaWorkingCopy>();

        public ProjectAreaWorkingCopy Parent
        {
            get
            {
                return this.parentProjectArea;
            }
            set
            {
                this.parentProjectArea = value;
            }
        }

        public TeamAreaWorkingCopy ParentTeamArea
        {
            get
            {
                return this.parentTeamArea;
            }
            set
            {
                this.parentTeamArea = value;
            }
        }

        public ITeamRepository Repository
        {
            get
            {
                return this.repository;
            }
            set
            {
                this.repository = value;
            }
        }

        public List<TeamAreaWorkingCopy> Children
        {
            get
            {
                return this.children;
            }
            set
            {
                this.children = value;
            }
        }

        public string Name
        {
            get;
            private set;
        }

        public string ItemId
        {
            get;
            private set;
        }

        public bool Archived
        {
            get;
            private set;
        }

        // Constructors
        public TeamAreaWorkingCopy(ProjectAreaWorkingCopy projectArea, string itemId, string name, bool archived)
        {
            this.parentProjectArea = projectArea;
            this.Repository = this.parentProjectArea.Parent;
            this.Name = name;
            this.ItemId = itemId;
            this.Archived = archived;
        }

        /// <summary>
        /// Same as above, but also records the enclosing team area for a nested node.
        /// </summary>
        public TeamAreaWorkingCopy(ProjectAreaWorkingCopy projectArea, TeamAreaWorkingCopy teamArea, string itemId, string name, bool archived)
        {
            this.parentProjectArea = projectArea;
            this.parentTeamArea = teamArea;
            this.Repository = this.parentProjectArea.Parent;
            this.Name = name;
            this.ItemId = itemId;
            this.Archived = archived;
        }

        /// <summary>
        /// Takes the repository explicitly rather than from the project area, and reads name, id
        /// and archived flag from the DTO. ParentTeamArea is left null.
        /// </summary>
        public TeamAreaWorkingCopy(ITeamRepository repository, TeamAreaDTO teamArea, ProjectAreaWorkingCopy projectArea)
        {
            this.Repository = repository;
            this.parentProjectArea = projectArea;
            this.Name = teamArea.Name;
            this.ItemId = teamArea.ItemId;
            this.Archived = teamArea.Archived;
        }

       
        /// <summary>
        /// Appends without checking for duplicates and without setting the child's ParentTeamArea.
        /// </summary>
        public void AddChild(TeamAreaWorkingCopy child)
        {
            this.Children.Add(child);
        }

        /// <summary>
        /// Empties the current list in place, so anyone holding a reference to the same list also
        /// sees it empty.
        /// </summary>
        public void ClearChildren(TeamAreaWorkingCopy child)
        {
            this.Children.Clear();
        }

        /// <summary>
        /// Matches on ItemId rather than on the instance, and removes only the first match;
        /// children with ids a, b, a lose only the first a. The search finishes before the removal
        /// because changing the list inside foreach would throw InvalidOperationException.
        /// </summary>
        public void RemoveChild(TeamAreaWorkingCopy child)
        {
            TeamAreaWorkingCopy childToRemove = null;
            foreach (TeamAreaWorkingCopy tawc in this.Children)
            {
                if (tawc.ItemId.Equals(child.ItemId))
                {
                    childToRemove = tawc;
                    break;
                }
            }
            if (childToRemove != null)
            {
                this.Children.Remove(childToRemove);
            }
        }
    }
}
