/*
 * Holds two path constants and the parameter wrappers passed to the build REST calls. Each wrapper
 * is a plain class of public fields that implements IParameterWrapper. A service method takes one
 * wrapper, whose fields carry the ids, profiles and flags for that call. Some wrappers nest
 * others: BuildRequestParms holds BuildRequestData, which holds property arrays, and
 * BuildItemMoveParms holds BuildMoveItem entries.
 */
using System;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.dtos.wrappers.build;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.build.service.rest {
    /// <summary>
    /// ItemOidKey and Separator match the pieces of an itemOid path, but BuildMoveItem builds its
    /// uri from literals rather than from these constants.
    /// </summary>
    public class RestConstants {
        public const string ItemOidKey = "itemOid";
        public const string Separator = "/";
    }
    public class BuildDefintionParms : IParameterWrapper{
        public String defintionUUID;
    }
    public class BuildResultPresentationParms : IParameterWrapper{
        public String buildResultUUID;
    }

    public class BuildResultActivitiesParams : IParameterWrapper
    {
        public String buildResultActivitiesUUID;
    }
    public class BuildResultJUnitContributionParams : IParameterWrapper
    {
        public String JUnitContributionUUID;
    }
    public class BuildResultJUnitTestClassParams : IParameterWrapper
    {
        public String JUnitTestClassUUID;
    }
    public class BuildResultCompileContributionParams : IParameterWrapper
    {
        public String CompilationContributionUUID;
    }
    public class BuildResultCompilePackageParams : IParameterWrapper
    {
        public String CompilePackageUUID;
    }
    public class BuildDefinitionStatusRecordParm : IParameterWrapper{
        public String profile;
        /// <summary>
        /// This is an array, so one call can carry several UUIDs.
        /// </summary>
        public String[] uuid;
    }
    public class BuildEngineStatusRecordsParm : IParameterWrapper{
        public String projectAreaUUID;
        public String profile;
    }
    public class BuildDefinitionParms : IParameterWrapper{
        public String projectAreaUUID;
        /// <summary>
        /// These are plain Booleans, so both flags are false unless set.
        /// </summary>
        public Boolean includeChildTeamAreas;
        public Boolean includeProcessAreaHandles;
    }
    public class BuildActivityParm : IParameterWrapper{
        public String engineUUID;
        public String profile;
    }
    public class BuildQueueParm : IParameterWrapper{
        public String projectAreaUUID;
        public String profile;
    }
    public class BuildRequestParms : IParameterWrapper{
        public BuildRequestData requestData;
    }
    public class BuildRequestData : IParameterWrapper{
        public String definition;
        /// <summary>
        /// Nullable flags can stay null, which is distinct from false; personalBuild and
        /// allowDuplicateRequests remain null until assigned.
        /// </summary>
        public Boolean ? personalBuild;
        public Boolean ? allowDuplicateRequests;
        /// <summary>
        /// Changed properties and removed properties travel in separate arrays, and either array is
        /// null until assigned.
        /// </summary>
        public BuildReqPropertyData[] newOrModifiedProperties;
        public BuildReqPropertyData[] deletedProperties;
    }
    public class BuildReqPropertyData : IParameterWrapper{
        public String name;
        public String value;
        public String description;
        public String kind;
        public Boolean ? genericEditAllowed;
        public Boolean ? required;
        /// <summary>
        /// Unlike the nullable flags above, hidden is a plain Boolean, so it always has a value and
        /// defaults to false.
        /// </summary>
        public Boolean hidden;
    }
    public class BuildResultsParms : IParameterWrapper {
        public String definitionUUID;
        public String engineUUID;
        public String profile;
    }

    public class BuildResultsRecordsParms : IParameterWrapper{
        public String definitionUUID;
        public String engineUUID;
        public String[] uuid;
        public String profile;
        /// <summary>
        /// max stays null unless set, which is distinct from any number, including zero.
        /// </summary>
        public Int32? max;
    }
    
    public class BuildResultContributionParms : IParameterWrapper
    {
        public String contributionsID;
    }
    
    public class BuildSnapshotParms : IParameterWrapper
    {
        public String snapshotItemID;
    }
    public class BuildRequestUUIDParms : IParameterWrapper
    {
        public String buildRequestUUID;
    }
    public class BuildCompileContributionParms : IParameterWrapper
    {
        public String buildContributionId;   
    }
    public class BuildItemMoveParms : IParameterWrapper {
        public BuildMoveItem[] items;
    }
    public class BuildMoveItem : IParameterWrapper {
        public String itemId;
        public String typeName;
        public String stateId;
        public String uri;

        public BuildMoveItem(String itemId, String typeName, String stateId)
        {
            this.itemId= itemId;
            this.typeName= typeName;
            this.stateId= stateId;
            // The uri is computed once here, so later changes to itemId or typeName do not update
            // it. For example, typeName T and itemId _x give itemOid/T/_x. A null piece joins as
            // empty, which gives a double slash.
            this.uri = "itemOid/"+typeName+"/"+itemId;
        }
    }
    public class BuildFolderParms : IParameterWrapper
    {
        public String folderUuid;
    }
    public class BuildStateParms : IParameterWrapper
    {
        public String buildState;
    }
    /// <summary>
    /// tags is a single string rather than an array, and deleteAllowed is a plain flag that
    /// defaults to false.
    /// </summary>
    public class BuildTagParms : IParameterWrapper {
        public String tags;
        public Boolean deleteAllowed;
    }

}
