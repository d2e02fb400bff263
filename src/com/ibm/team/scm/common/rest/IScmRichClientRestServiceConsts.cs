namespace com.ibm.team.scm.common.rest
{

    /// <summary>
    /// Agreed text values sent to the server in REST requests; each must match what the server
    /// expects character for character, so changing a value breaks the wire format rather than just
    /// a name.
    /// </summary>
    public static class IScmRichClientRestServiceConsts
    {

        /**
         * @deprecated use {@link #READSCOPE_TYPE_DEFERRING_PROJECT}
         */
        public const System.String READSCOPE_DEFERRING_OR_PROJECTAREA = "deferring_project"; //$NON-NLS-1$

        /// <summary>
        /// Match kinds for name filtering; only these three strings are meant to be sent.
        /// </summary>
        public const System.String MATCH_KIND_EXACT = "exact"; //$NON-NLS-1$
        /* from set { partial, exact, partial ignorecase } */

        public const System.String MATCH_KIND_PARTIAL = "partial"; //$NON-NLS-1$

        /// <summary>
        /// The space is part of the value, so it must be sent exactly as "partial ignorecase".
        /// </summary>
        public const System.String MATCH_KIND_PARTIAL_IGNORECASE = "partial ignorecase"; //$NON-NLS-1$

        /// <summary>
        /// The value <code>"streams"</code> for property <code>workspaceType</code> of TVT ParmsGetWorkspaces. 
        /// All workspaces that are streams.
        /// </summary>
        public const System.String WORKSPACE_TYPE_STREAMS = "streams"; //$NON-NLS-1$

        /// <summary>
        /// The value <code>"workspaces"</code> for property <code>workspaceType</code> of ParmsGetWorkspaces request. 
        /// All workspaces that are not streams.
        /// </summary>
        public const System.String WORKSPACE_TYPE_WORKSPACES = "workspaces"; //$NON-NLS-1$

        /// <summary>
        /// The value <code>"both"</code> for property <code>workspaceType</code> of ParmsGetWorkspaces request. 
        /// Both workspaces that are streams and workspaces that are not streams. 
        /// </summary>
        public const System.String WORKSPACE_TYPE_BOTH = "both"; //$NON-NLS-1$

        /// <summary> 
        /// The value <code>"contributor"</code> for property <code>ownerType</code> of TVT ParmsGetWorkspaces. 
        /// The owner is here a Contributor.
        /// </summary>
        public const System.String OWNER_TYPE_CONTRIBUTOR = "contributor"; //$NON-NLS-1$

        /// <summary>
        /// The value <code>"teamarea"</code> for property <code>ownerType</code> of TVT ParmsGetWorkspaces. 
        /// The owner is here a team area.
        /// </summary>
        public const System.String OWNER_TYPE_TEAM_AREA = "teamarea"; //$NON-NLS-1$

        /// <summary>
        /// The value <code>"projectarea"</code> for property <code>ownerType</code> of ParmsGetWorkspaces request. 
        /// The owner is here a project area.
        /// </summary>
        public const System.String OWNER_TYPE_PROJECT_AREA = "projectarea"; //$NON-NLS-1$

        /// <summary>
        /// The value <code>"workspace"</code> for property <code>ownerType</code> of TVT ParmsGetWorkspaces. 
        /// The owner is here a workspace.
        /// </summary>
        public const System.String OWNER_TYPE_WORKSPACE = "workspace"; //$NON-NLS-1$

        /// <summary>
        /// The value <code>"accept"</code> for property <code>targetFlowScopeType</code> of ParmsGetWorkspaces request. 
        /// The accept flow scope of the requested workspace.
        /// </summary>
        public const System.String FLOW_TYPE_ACCEPT = "accept"; //$NON-NLS-1$

        /// <summary>
        /// The value <code>"deliver"</code> for property <code>targetFlowScopeType</code> of ParmsGetWorkspaces request. 
        /// The deliver flow scope of the requested workspace.
        /// </summary>
        public const System.String FLOW_TYPE_DELIVER = "deliver"; //$NON-NLS-1$

        /// <summary>
        /// The value <code>"deferring_project"</code> for property <code>readScopeType</code> of ParmsGetWorkspaces request. 
        /// </summary>
        public const System.String READSCOPE_TYPE_DEFERRING_PROJECT = "deferring_project"; //$NON-NLS-1$

        /// <summary>
        /// A criterion is written as name, then this separator, then its value, for example
        /// "Name:build".
        /// </summary>
        public const System.String QUERY_CRITERIA_SEPARATOR = ":"; //$NON-NLS-1$
        /// <summary>
        /// Several values for one criterion are joined with a newline, so a value that itself holds
        /// a newline would be split in two.
        /// </summary>
        public const System.String QUERY_CRITERIA_VALUE_DELIMITER = "\n"; //$NON-NLS-1$

        /// <summary>
        /// Criterion names are case sensitive text keys placed before the separator.
        /// </summary>
        public const System.String QUERY_CRITERIA_NAME_FILTER = "Name"; //$NON-NLS-1$
        public const System.String QUERY_CRITERIA_OWNER_FILTER = "Owner"; //$NON-NLS-1$
        public const System.String QUERY_CRITERIA_WORKSPACE_KIND = "WorkspaceKind"; //$NON-NLS-1$
        public const System.String QUERY_CRITERIA_CUSTOM_ATTRIBUTE = "CustomAttribute"; //$NON-NLS-1$
        public const System.String QUERY_CRITERIA_COMPONENT = "Component"; //$NON-NLS-1$

        /// <summary>
        /// Fully qualified item type names that tell a query which kind of item to return; a
        /// mismatch with the server's type name yields no results.
        /// </summary>
        public const System.String WORKSPACE_QUERY_RETURN_TYPE =
            "com.ibm.team.scm.Workspace"; //$NON-NLS-1$
        public const System.String SNAPSHOT_QUERY_RETURN_TYPE =
            "com.ibm.team.scm.BaselineSet"; //$NON-NLS-1$
        public const System.String BASELINE_QUERY_RETURN_TYPE =
            "com.ibm.team.scm.Baseline"; //$NON-NLS-1$

        /// <summary>
        /// Date range and creator criteria use the same separator and delimiter rules as the
        /// criteria above.
        /// </summary>
        public const System.String QUERY_CRITERIA_DATE_RANGE = "DateRange"; //$NON-NLS-1$
        public const System.String QUERY_CRITERIA_CREATOR_FILTER = "Creator"; //$NON-NLS-1$

    }

}
