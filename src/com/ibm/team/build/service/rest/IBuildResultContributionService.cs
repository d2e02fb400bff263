/*
 * Declares read calls for a build result's compile contributions, JUnit components and activities,
 * and for build folder children and for folder and definition ancestors. Each method pairs a
 * resource path with a CustomEnvelope whose prefix and suffix strings together form a JSON object
 * naming the array type and the property that holds the array. Every method takes an id string,
 * and only getChildren also takes filter parameters.
 */
using System;
using com.ibm.team.build;
using com.ibm.team.build.rest;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.dtos.wrappers.build;
using com.ibm.team.repository.common.transport;

namespace com.ibm.team.build.service.rest {

    public interface IBuildResultContributionService : ITeamModelledRestService
    {

        [RestServiceName("resource/virtual/build/compile", "contributions")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildCompileContributionDTOArray\",\"contributions\":", "}")]
        BuildCompileContributionDTOArray getContributions(String contributionUUID);

        [RestServiceName("resource/virtual/build/junit", "components")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildTestComponentDTOArray\",\"components\":", "}")]
        BuildTestComponentDTOArray getComponents(String contributionUUID);

        [RestServiceName("resource/virtual/build/activities")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildActivityDTOArray\",\"activities\":", "}")]
        BuildActivityDTOArray getActivities(String activitiesUUID);

        /// <summary>
        /// Besides the folder id, parms carries a project area UUID and two flags that default to
        /// false: include child team areas and include process area handles.
        /// </summary>
        [RestServiceName("resource/virtual/build/folder", "children")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildItemNamePairDTOArray\",\"children\":", "}")]
        BuildItemNamePairDTOArray getChildren(String buildFolderItemId, BuildDefinitionParms parms);

        /// <summary>
        /// Both ancestor calls reuse getChildren's BuildItemNamePairDTOArray envelope, including
        /// its children property, so one array shape serves both children and ancestors.
        /// </summary>
        [RestServiceName("resource/virtual/build/folder", "ancestors")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildItemNamePairDTOArray\",\"children\":", "}")]
        BuildItemNamePairDTOArray getBuildFolderAncestors(String buildFolderItemId);

        [RestServiceName("resource/virtual/build/definition", "ancestors")]
        [CustomEnvelope("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildItemNamePairDTOArray\",\"children\":", "}")]
        BuildItemNamePairDTOArray getBuildDefinitionAncestors(String buildDefinitionItemId);
    }
}
