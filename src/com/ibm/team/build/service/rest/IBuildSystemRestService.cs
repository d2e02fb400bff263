/*
 * Declares the main build system queries: definitions, engines, their status records, results,
 * result records and queues. It also declares a call that posts build requests and one that lists
 * uncategorized folder children. Every call except getchildren uses the same resource path, so the
 * method and its parameter wrapper are what set the calls apart. Each call that returns an array
 * carries a CustomEnvelope naming the array type and the JSON property that holds the items.
 */
using com.ibm.team.build;
using com.ibm.team.build.rest;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.dtos.wrappers.build;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.build.service.rest
{
    public interface IBuildSystemRestService : ITeamModelledRestService
    {
        
        [RestServiceName("resource/virtual/build")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildDefinitionArray\",\"buildDefinitions\":", "}")]
        BuildDefinitionArray getdefinitions();

        [RestServiceName("resource/virtual/build")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.rest.BuildDefinitionStatusRecordDTOArray\",\"statusRecords\":", "}")]
        BuildDefinitionStatusRecordDTOArray getdefinitionstatusrecords(BuildDefinitionStatusRecordParm parm);

        [RestServiceName("resource/virtual/build")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildEngineArray\",\"buildEngines\":","}")]
        BuildEngineArray getengines();

        /// <summary>
        /// Unlike the other queries, this one returns a plain DTO with no CustomEnvelope.
        /// </summary>
        [RestServiceName("resource/virtual/build")]
        BuildEngineStatusRecordsDTO getenginestatusrecords(BuildEngineStatusRecordsParm parm);

        [RestServiceName("resource/virtual/build")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildResultArray\",\"buildResults\":","}")]
        BuildResultArray getresults(BuildResultsParms parms);

        [RestServiceName("resource/virtual/build")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.rest.BuildResultRecordDTOArray\",\"resultRecords\":","}")]
        BuildResultRecordDTOArray getresultrecords(BuildResultsRecordsParms parms);

        /// <summary>
        /// The two getqueue overloads differ only in their parameter wrapper: a project area and
        /// profile here, an engine and profile below. Both use the same result-record envelope as
        /// getresultrecords.
        /// </summary>
        [RestServiceName("resource/virtual/build")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.rest.BuildResultRecordDTOArray\",\"resultRecords\":", "}")]
        BuildResultRecordDTOArray getqueue(BuildQueueParm parms);

        [RestServiceName("resource/virtual/build")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.rest.BuildResultRecordDTOArray\",\"resultRecords\":", "}")]
        BuildResultRecordDTOArray getqueue(BuildActivityParm parms);

        /// <summary>
        /// This call returns nothing; the definition and the property changes travel in
        /// BuildRequestParms.requestData.
        /// </summary>
        [RestServiceName("resource/virtual/build")]
        void postrequests(BuildRequestParms parms);

        [RestServiceName("resource/virtual/build/folder/uncategorized")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildItemNamePairDTOArray\",\"children\":", "}")]
        BuildItemNamePairDTOArray getchildren(BuildDefinitionParms parm);
    }
}
