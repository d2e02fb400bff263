/*
 * Maps feed category names to icon URIs, keeping the first URI registered for each category.
 * Adding an icon can also record its category in FeedsFilterRegistry's known categories. Changes
 * to the map take a lock, while lookups read it without one. The single instance is created on
 * first access to INSTANCE.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.feeds {

    public class FeedsIconRegistry {

        private Dictionary<String, Uri> categoryIconCache;
        private static FeedsIconRegistry instance;

        public static FeedsIconRegistry INSTANCE {
            get {
                if (instance == null) {
                    instance = new FeedsIconRegistry();
                }
                return instance;
            }
        }

        private object lockimages = new object();

        private FeedsIconRegistry() {
            categoryIconCache = new Dictionary<String, Uri>();
        }

        /// <summary>
        /// Ties the icon to a filter by default, so the category also becomes a known filter
        /// category.
        /// </summary>
        public void AddImage(String category, Uri imageUri) {
            AddImage(category, imageUri, true);
        }

        public void AddImage(String category, Uri imageUri, bool isFilterAssociated) {
            lock (lockimages) {
                
                // A second registration for a category leaves the first URI in place, yet the
                // category is still recorded as known below when isFilterAssociated is true; a
                // null category makes Dictionary throw ArgumentNullException.
                if (!categoryIconCache.ContainsKey(category)) {
                    categoryIconCache.Add(category, imageUri);
                }
            }
            if (isFilterAssociated) {
                FeedsFilterRegistry.INSTANCE.AddToKnownCategories(category);
            }
        }

        public void RemoveImage(String category) {
            lock (lockimages) {
                if (categoryIconCache.ContainsKey(category)) {
                    categoryIconCache.Remove(category);
                }
            }
        }

        /// <summary>
        /// Null, empty or unregistered categories give null rather than throwing.
        /// </summary>
        public Uri GetImageUri(String category) {
            if ( (!String.IsNullOrEmpty(category) ) && (categoryIconCache.ContainsKey(category)) ) {
                return categoryIconCache[category];
            }
            return null;
        }
    }
}
