/*
 * Edits the visibility of a source artifact. Visibility, DefersToItemId and DefersToName read and
 * write the single SourceArtifactVisibility held in Artifact, so changes made through either
 * surface change the same data. It also holds the repository, an owner type, and the list of
 * process areas the visibility may be scoped to, filled from project areas.
 */
using System;
using com.ibm.team.scm.common.resources;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;

namespace com.ibm.team.scm.common
{
    public class VisibilityData
    {
        // constants for the visibility scopes 
        public static String PUBLIC_SCOPE = "public_scope";
        public static String PRIVATE_SCOPE = "private_scope";
        public static String CONTRIBUTOR_OWNED_PROJECT_SCOPE = "contributor_deferring_scope";
        public static String PROCESS_AREA_OWNED_PROJECT_SCOPE = "process_area_scope";
        public static String TEAM_AREA_OWNED_PRIVATE_SCOPE = "team_area_private_scope";
        public static String ACCESS_GROUP_SCOPE = "access_group_scope";
        public static String UNKNOWN_SCOPE = "unknown_scope";

        /// <summary>
        /// Read permission codes; VisibilityUtils.GetReadScopeValueforVisibilityScope returns 0 for
        /// every recognized scope and -1 otherwise.
        /// </summary>
        public const int ReadPermissionContributorOrProjectArea = 0;
        public const int ReadPermissionTeamAreaPrivate = 1;
        public const int ReadPermissionAccessGroup = 2;

        private ITeamRepository repository = null;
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

        public string Visibility
        {
            get
            {
                return Artifact.Visibility;
            }
            set
            {
                Artifact.Visibility = value;
            }
        }

        private System.Collections.Generic.List<VisibilityProcessArea> processAreasInScope = new System.Collections.Generic.List<VisibilityProcessArea>();
        public System.Collections.Generic.List<VisibilityProcessArea> ProcessAreasInScope
        {
            get
            {
                return this.processAreasInScope;
            }
        }

        /// <summary>
        /// Write-only: assigning clears ProcessAreasInScope and refills it, in order, with one
        /// project-area entry per element. A null list throws in the loop, and no team areas are
        /// added here.
        /// </summary>
        public System.Collections.Generic.List<ProjectAreaWorkingCopy> ProjectAreasInScope
        {
            set
            {
                this.processAreasInScope.Clear();
                foreach (ProjectAreaWorkingCopy projectArea in value)
                {
                    this.processAreasInScope.Add(new VisibilityProcessArea(projectArea));
                }
            }
        }

        public string DefersToItemId
        {
            get
            {
                return Artifact.DefersToItemId;
            }
            set
            {
                Artifact.DefersToItemId = value;
            }
        }

        public string DefersToName
        {
            get 
            {
                // Reads the same object that Artifact returns, so the getter and setter agree.
                return artifactVisibility.OptionalDeferToName;
            }
            set
            {

                Artifact.OptionalDeferToName = value;
            }
        }

        /// <summary>
        /// Created once and exposed without a setter, so it is never null and never replaced.
        /// </summary>
        private SourceArtifactVisibility artifactVisibility = new SourceArtifactVisibility();
        public SourceArtifactVisibility Artifact
        {
            get 
            {
                return this.artifactVisibility;
            }

        }

        public string OwnerType
        {
            get;
            set;
        }
    }
}
