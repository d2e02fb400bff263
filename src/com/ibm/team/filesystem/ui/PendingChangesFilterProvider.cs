using System;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The filters the Pending Changes view applies to the local changes it lists: each filter
    /// answers, for a change's path in its sandbox, whether the view leaves it out. A host adds its
    /// filters (JazzSccProvider: <c>ExcludeNonSolutionItemsFilter</c>) when it starts.
    /// </summary>
    public static class PendingChangesFilterProvider
    {
        private static readonly List<Func<string, bool>> filters = new List<Func<string, bool>>();

        private static bool contributed;

        /// <summary>Turns the filters on for the view's tree; until then every change is listed.</summary>
        public static void ContributeFilters()
        {
            contributed = true;
        }

        public static void AddFilter(Func<string, bool> excludes)
        {
            lock (filters)
            {
                filters.Add(excludes);
            }
        }

        /// <summary>True when a filter leaves the change at the path (sandbox plus relative path) out.</summary>
        public static bool Excludes(string sandbox, string relativePath)
        {
            if (!contributed || relativePath == null)
            {
                return false;
            }
            string path = sandbox == null ? relativePath : System.IO.Path.Combine(sandbox, relativePath.TrimStart('/', '\\'));
            lock (filters)
            {
                return filters.Exists(excludes => excludes(path));
            }
        }
    }
}
