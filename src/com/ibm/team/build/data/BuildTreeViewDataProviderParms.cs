using System;
using com.ibm.team.build.client.wrappers;

namespace com.ibm.team.build.data
{

    /// <summary>
    /// Immutable options, because both fields are set only by the constructor. A default instance
    /// has FetchBuildDefinitions false and a null Filter.
    /// </summary>
    public struct BuildTreeViewDataProviderParms
    {
        /// <summary>
        /// Whether the fetch the build definitions or not
        /// </summary>
        public readonly bool FetchBuildDefinitions;

        /// <summary>
        /// A predicate used to filter the build definitions
        /// </summary>
        public readonly System.Predicate<BuildFolderWrapper> Filter;

        public BuildTreeViewDataProviderParms(bool fetchBuildDefinitions, System.Predicate<BuildFolderWrapper> filter)
        {
            FetchBuildDefinitions = fetchBuildDefinitions;
            Filter = filter;
        }
    }
   
}
