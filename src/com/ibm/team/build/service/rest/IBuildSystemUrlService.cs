/*
 * Declares calls that fetch single build items by object id, such as result contributions,
 * activities, JUnit and compile data, build requests and snapshots. It also fetches definitions,
 * folders and result presentations through virtual paths. Each itemOid path ends in an item type
 * name, and each such method returns the type of that name. Every call takes a one-field parameter
 * wrapper that carries the id.
 */
using com.ibm.team.build;
using com.ibm.team.build.rest;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.scm;

namespace com.ibm.team.build.service.rest {
    public interface IBuildSystemUrlService : ITeamModelledRestService
    {
        [RestServiceName("resource/itemOid/com.ibm.team.build.BuildResultContributions")]
        BuildResultContributions getBuildResultContributions(BuildResultContributionParms parms);

        [RestServiceName("resource/itemOid/com.ibm.team.build.BuildActivities")]
        BuildActivities getBuildActivities(BuildResultActivitiesParams parms);

        /// <summary>
        /// Despite its name, resultUUID is the wrapper; the id itself goes in its buildResultUUID
        /// field.
        /// </summary>
        [RestServiceName("resource/virtual/build/resultpresentation")]
        BuildResultPresentationDTO getBuildResultPresentation(BuildResultPresentationParms resultUUID);

        [RestServiceName("resource/itemOid/com.ibm.team.build.JUnitTestSuiteContribution")]
        JUnitTestSuiteContribution getJUnitTestSuiteContribution(BuildResultJUnitContributionParams parms);

        [RestServiceName("resource/itemOid/com.ibm.team.build.JUnitTestClass")]
        JUnitTestClass getJUnitTestClass(BuildResultJUnitTestClassParams parms);

        [RestServiceName("resource/itemOid/com.ibm.team.build.CompileContribution")]
        CompileContribution getCompileContribution(BuildResultCompileContributionParams parms);

        [RestServiceName("resource/itemOid/com.ibm.team.build.CompilePackage")]
        CompilePackage getCompilePackage(BuildResultCompilePackageParams parms);

        [RestServiceName("resource/itemOid/com.ibm.team.build.BuildRequest")]
        BuildRequest getBuildRequest(BuildRequestUUIDParms parms);

        /// <summary>
        /// A build snapshot is fetched and returned as an SCM BaselineSet item.
        /// </summary>
        [RestServiceName("resource/itemOid/com.ibm.team.scm.BaselineSet")]
        BaselineSet getBuildSnapshot(BuildSnapshotParms parms);

        [RestServiceName("resource/virtual/build/definition")]
        BuildDefinition getDefiniton(BuildDefintionParms defintionUUID);

        [RestServiceName("resource/virtual/build/folder")]
        BuildFolder getBuildFolder(BuildFolderParms folderUUID);

    }
}
