/*
 * Carries a request to move components to a new owner. It holds the components, a dictionary of
 * their old owner ids, the new owner's id and name, whether that owner is a contributor, and a
 * project area for the new owner. The component list and the dictionary are stored by reference,
 * not copied.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events
{
	public class ChangeComponentOwnerOperationEventArgs : EventArgs
	{
		public readonly ITeamRepository repository;
		public readonly List<ComponentWorkingCopy> components;
		public StringDictionary oldOwnerIds;
		public string newOwnerId;
		public string newOwnerName;
        public bool isNewOwnerAContributor;
        public bool optionalEditorContext;
        public string projectAreaForNewOwner;

        /// <summary>
        /// Shorter form that forwards every argument to the full constructor and passes false as
        /// the editor context, so optionalEditorContext ends up false.
        /// </summary>
        public ChangeComponentOwnerOperationEventArgs(ITeamRepository repository,
            List<ComponentWorkingCopy> components,
            StringDictionary oldOwnerIds,
            String newOwnerId,
            String newOwnerName,
            bool isContributor,
            string projectAreaForNewOwner) :
            this(repository, components, oldOwnerIds, newOwnerId, newOwnerName, isContributor, projectAreaForNewOwner, false)
        {}

        public ChangeComponentOwnerOperationEventArgs(ITeamRepository repository,
			List<ComponentWorkingCopy> components,
			StringDictionary oldOwnerIds,
			String newOwnerId,
			String newOwnerName,
            bool isContributor,
            string projectAreaForNewOwner,
            bool editorContext)
		{
			this.repository = repository;
			this.components = components;
			this.oldOwnerIds = oldOwnerIds;
			this.newOwnerId = newOwnerId;
			this.newOwnerName = newOwnerName;
            this.isNewOwnerAContributor = isContributor;
            this.projectAreaForNewOwner = projectAreaForNewOwner;
            this.optionalEditorContext = editorContext;
        }
	}
}
