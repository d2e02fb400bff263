/*
 * Keeps an in-memory list of components owned by either a project area or a contributor, and loads
 * it from the SCM client on demand. FetchComponents queries the server for whichever owner the
 * constructor stored and marks the list as fetched. The GetComponents overloads either return that
 * cached list or trigger a reload. AddComponent, RemoveComponent and Contains change or query the
 * same list locally, matching entries by ItemId, without contacting the server.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.scm.client;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.registry
{   
    public class ComponentFolderData
    {
        /// <summary>
        /// Set only by the constructors; it decides which owner FetchComponents queries, so each
        /// instance uses just one of OwnerProjectArea or OwnerContributor.
        /// </summary>
        private bool contributorOwned = false;
        
        /// <summary>
        /// Becomes true after the first FetchComponents call and is never reset, so
        /// GetComponents(monitor) reloads only while nothing has been fetched yet.
        /// </summary>
        private bool fetchedOnce = false;

        private string OwnerId
        {
            get;
            set;
        }
        private ProjectAreaWorkingCopy OwnerProjectArea
        {
            get;
            set;
        }
        private Contributor OwnerContributor
        {
            get;
            set;
        }

        private ITeamRepository Repository
        {
            get;
            set;
        }

        /// <summary>
        /// Every getter returns this same list instance, and each fetch clears it in place, so a
        /// list a caller received earlier changes along with it.
        /// </summary>
        private List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();

        /// <summary>
        /// Represents the Components associated with a Owner instance, where "Owner" can be a 
        /// Project Area or Contributor.
        /// </summary>
        internal ComponentFolderData(ITeamRepository repository, ProjectAreaWorkingCopy projectArea)
        {
            this.Repository = repository;
            this.OwnerProjectArea = projectArea;
            this.contributorOwned = false;
        }

        /// <summary>
        /// A null contributor is accepted here; FetchComponents then resolves it to the
        /// repository's logged-in contributor and keeps that value for later fetches.
        /// </summary>
        internal ComponentFolderData(ITeamRepository repository, Contributor contributor)
        {
            this.Repository = repository;
            this.OwnerContributor = contributor;
            this.contributorOwned = true;
        }

        public List<ComponentWorkingCopy> FetchComponents(IProgressMonitor monitor)
        {
            components.Clear();
            if (contributorOwned)
            {
                if (this.OwnerContributor == null)
                {
                    this.OwnerContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.Repository);
                }

                components.AddRange(ScmClient.DefaultInstance.GetComponentsForContributor(this.Repository, this.OwnerContributor, monitor));
            }

            else
            {
                components.AddRange(ScmClient.DefaultInstance.GetComponentsForProjectArea(this.Repository, this.OwnerProjectArea, monitor));
            }
            fetchedOnce = true;
            return components;
        }

        public List<ComponentWorkingCopy> GetComponents(IProgressMonitor monitor)
        {
            if (fetchedOnce == true)
            {
                return components;
            }
            else
            {
                return FetchComponents(monitor);
            }
        }

        /// <summary>
        /// With refreshFlag false the list comes back as is, even before any fetch, and then holds
        /// only what AddComponent put there.
        /// </summary>
        public List<ComponentWorkingCopy> GetComponents(bool refreshFlag, IProgressMonitor monitor)
        {
            if (refreshFlag == false)
            {
                return components;
            }
            else
            {
                return FetchComponents(monitor);
            }
        }

        public void AddComponent(ComponentWorkingCopy component)
        {
            components.Add(component);
        }

        /// <summary>
        /// Matches by ItemId rather than by reference and removes only the first match; an unknown
        /// component is ignored, and the argument must not be null because its ItemId is read.
        /// </summary>
        public void RemoveComponent(ComponentWorkingCopy component)
        {
            ComponentWorkingCopy toRemove = null;
            foreach(ComponentWorkingCopy comp in components)
            {
                if (component.ItemId.Equals(comp.ItemId))
                {
                    toRemove = comp;
                    break;
                }
            }
            if (toRemove != null)
            {
                components.Remove(toRemove);
            }
        }

        internal bool Contains(ComponentWorkingCopy component)
        {
            foreach (ComponentWorkingCopy comp in components)
            {
                if (component.ItemId.Equals(comp.ItemId))
                {
                    return true;
                }
            }
            return false;
        }
    }

}
