/*
 * Keeps the registered view filters in three lists sorted by filter group (scope, display, and
 * hide or search), plus a set of category names gathered from the icon registry. AddFilter and
 * RemoveFilter pick the list from the filter's Group and change it under one lock, while a second
 * lock guards the category set. The getters return the lists and the set themselves, not copies.
 * GetFilterById searches the list matching a group name by filter id. One shared instance exists,
 * built when the type is set up.
 */
using com.ibm.team.foundation.ui.filters;
using System;
using System.Collections.Generic;

namespace com.ibm.team.feeds {

    public class FeedsFilterRegistry {

        public static readonly FeedsFilterRegistry INSTANCE = new FeedsFilterRegistry();

        private List<ItemViewerFilter> inclusionFilters;
        private List<ItemViewerFilter> exclusionFilters;
        private List<ItemViewerFilter> scopeFilters;
        private HashSet<string> knownCategories;

        /// <summary>
        /// Two separate locks, so adding a category never waits on a filter change and the other
        /// way round.
        /// </summary>
        private object lockregistry = new object();
        private object lockcategories = new object();

        private FeedsFilterRegistry() {
            inclusionFilters = new List<ItemViewerFilter>();
            exclusionFilters = new List<ItemViewerFilter>();
            scopeFilters = new List<ItemViewerFilter>();
            knownCategories = new HashSet<string>();
        }

        /// <summary>
        /// Null filters, filters already found by ExistsFilter and filters whose Group is none of
        /// the four known groups are ignored without an error. The duplicate check runs before the
        /// lock is taken.
        /// </summary>
        public void AddFilter(ItemViewerFilter filter) {
            if ((null != filter) && (!ExistsFilter(filter))) {
                lock (lockregistry) {
                    if (filter.Group == ItemViewerFilter.GROUP_SCOPE) {
                        scopeFilters.Add(filter);

                    } else if (filter.Group == ItemViewerFilter.GROUP_DISPLAY) {
                        inclusionFilters.Add(filter);
                   
                    } else if ( (filter.Group == ItemViewerFilter.GROUP_HIDE) || 
                        (filter.Group == ItemViewerFilter.GROUP_SEARCH) ) {

                        exclusionFilters.Add(filter);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike AddFilter, any group other than scope or display is removed from the exclusion
        /// list, so a filter of an unknown group is looked for there; the result is true only if a
        /// filter was actually removed.
        /// </summary>
        public bool RemoveFilter(ItemViewerFilter filter) {
            if (null != filter) {
                lock (lockregistry) {
                    if (filter.Group == ItemViewerFilter.GROUP_SCOPE) {
                        return scopeFilters.Remove(filter);

                    } else if (filter.Group == ItemViewerFilter.GROUP_DISPLAY) {
                        return inclusionFilters.Remove(filter);

                    } else {
                        return exclusionFilters.Remove(filter);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Called by FeedsIconRegistry for each category whose icon is tied to a filter; the set
        /// keeps each name once.
        /// </summary>
        internal void AddToKnownCategories(string category) {
            lock (lockcategories) {
                if (!knownCategories.Contains(category)) {
                    knownCategories.Add(category);
                }
            }
        }

        /// <summary>
        /// The registry's own list, so changes made through it change the registry without taking
        /// its lock.
        /// </summary>
        public List<ItemViewerFilter> InclusionFilters {
            get {
                return inclusionFilters;
            }
        }

        public List<ItemViewerFilter> ExclusionFilters {
            get {
                return exclusionFilters;
            }
        }

        public List<ItemViewerFilter> ScopeFilters {
            get {
                return scopeFilters;
            }
        }

        public HashSet<string> KnownCategories {
            get {
                return knownCategories;
            }
        }

        /// <summary>
        /// filterType is compared with the group names, not with a filter's IsExclusionFilter flag;
        /// an unknown type or an id no filter has gives null, and the first filter whose Id equals
        /// id wins.
        /// </summary>
        public ItemViewerFilter GetFilterById(string id, string filterType) {
            List<ItemViewerFilter> filters = null;
            if (filterType == ItemViewerFilter.GROUP_SCOPE) {
                filters = scopeFilters;

            } else if (filterType == ItemViewerFilter.GROUP_DISPLAY) {
                filters = inclusionFilters;

            } else if ( (filterType == ItemViewerFilter.GROUP_HIDE) || (filterType == ItemViewerFilter.GROUP_SEARCH) ) {
                filters = exclusionFilters;
            }

            if (filters != null) {
                foreach (ItemViewerFilter filter in filters) {
                    if (filter.Id.Equals(id)) {
                        return filter;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Scope-group filters are also looked up in the scope list; IsExclusionFilter decides which other list is searched.
        /// </summary>
        private bool ExistsFilter(ItemViewerFilter filter) {
            // List.IndexOf uses the filter's Equals, so what counts as a duplicate depends on how
            // ItemViewerFilter defines equality.
            if (null == filter) {
                return false;
            }
            if (filter.Group == ItemViewerFilter.GROUP_SCOPE && scopeFilters.IndexOf(filter) > -1) {
                return true;
            }
            if (filter.IsExclusionFilter && exclusionFilters.IndexOf(filter) > -1) {
                return true;
            }

            if (!filter.IsExclusionFilter && inclusionFilters.IndexOf(filter) > -1) {
                return true;
            }
            return false;
        }
    }
}
