/*
 * Describes one process area by item id and source repository. It can optionally record a type
 * string; a flag tells whether the type was supplied, so a missing type is not confused with one
 * that was given as null. Name is set separately after construction.
 */
namespace com.ibm.team.process.common
{
    using System;
    using com.ibm.team.repository.common;

    public class ProcessAreaWorkingCopy
    {
        /// <summary>
        /// Shared string constants for the project-area and team-area type names and for the
        /// process namespace.
        /// </summary>
        public static String PROJECT_AREA = "ProjectArea";

        public static String TEAM_AREA = "TeamArea";

        public static String PROCESS_AREA_NAME_SPACE = "com.ibm.team.process";

        private readonly string itemId;

        private readonly ITeamRepository origin;

        /// <summary>
        /// True only when the three-argument constructor was used, even if the type passed there
        /// was null.
        /// </summary>
        public bool HasTypeInformation
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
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

        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves Type null and marks type information as absent.
        /// </summary>
        public ProcessAreaWorkingCopy(string itemId, ITeamRepository repository)
        {
            this.itemId = itemId;
            this.origin = repository;
            this.HasTypeInformation = false;
        }

        public ProcessAreaWorkingCopy(string itemId, ITeamRepository repository, String type)
        {
            this.itemId = itemId;
            this.origin = repository;
            this.Type = type;
            this.HasTypeInformation = true;
        }
    }
}
