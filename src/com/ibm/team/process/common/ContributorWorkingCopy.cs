/*
 * Holds editable contributor details alongside an item id and a source repository, both fixed when
 * the copy is built.
 */
namespace com.ibm.team.process.common
{
    using System;
    using System.Collections.Generic;
    using com.ibm.team.repository.common;

    public class ContributorWorkingCopy
    {
        public String UserId
        {
            get;
            set;
        }

        public String Name
        {
            get;
            set;
        }

        public String EmailAddress
        {
            get;
            set;
        }

        public bool Archived
        {
            get;
            set;
        }

        /// <summary>
        /// The id and repository are readonly and only exposed by getters, so they identify this
        /// copy for its whole lifetime.
        /// </summary>
        private readonly string itemId;

        private readonly ITeamRepository origin;

        public List<ProcessAreaWorkingCopy> ProcessAreas
        {
            get;
            set;
        }

        /// <summary>
        /// Only identity is set here; Name, UserId, EmailAddress and Archived start null or false,
        /// and ProcessAreas stays null until it is assigned.
        /// </summary>
        public ContributorWorkingCopy(string itemId, ITeamRepository repository)
        {
            this.itemId = itemId;
            this.origin = repository;
        }

        public string ItemId
        {
            get
            {
                return this.itemId;
            }
        }

        public ITeamRepository Origin
        {
            get
            {
                return this.origin;
            }
        }
    }
}
