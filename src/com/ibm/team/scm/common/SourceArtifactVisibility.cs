/*
 * Holds an artifact's visibility scope, the item id it defers to and an optional name for that
 * item, and compares two such values.
 */
using System;
using com.ibm.team.process.common;
using com.ibm.team.scm.common.resources;

namespace com.ibm.team.scm.common
{
    public class SourceArtifactVisibility
    {
        public string Visibility { get; set; }

        public string DefersToItemId { get; set; }

        public string OptionalDeferToName { get; set; }

        public SourceArtifactVisibility() { }

        public SourceArtifactVisibility( string visibility, string defersToItemId)
        {
            this.Visibility = visibility;
            this.DefersToItemId = defersToItemId;
        }

        public SourceArtifactVisibility(string visibility, string defersToItemId, string optionalDeferToName)
        {
            this.Visibility = visibility;
            this.DefersToItemId = defersToItemId;
            this.OptionalDeferToName = optionalDeferToName;
        }

        /// <summary>
        /// Compares Visibility and DefersToItemId with case-sensitive ordinal equality and ignores
        /// OptionalDeferToName; this object's Visibility must be non-null because Equals is called
        /// on it.
        /// </summary>
        public bool EquivalentTo(SourceArtifactVisibility other)
        {
            if (other == null)
            {
                return false;
            }
            if (!this.Visibility.Equals(other.Visibility))
            {
                return false;
            }
            // Two null ids count as equal, while one null id and one set id are unequal.
            if (this.DefersToItemId == null || other.DefersToItemId == null) 
            {
                return this.DefersToItemId == other.DefersToItemId;
            }
            return this.DefersToItemId.Equals(other.DefersToItemId);
        }
    }
}
