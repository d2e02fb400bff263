/*
 * Expandable property-grid row that shows and sets whether a symbolic link targets a directory,
 * reading and writing through the shared property cache.
 */
using System;
using System.ComponentModel;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties {
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SymlinkProperties {
        private readonly IPropertyDataCache cache;

        public SymlinkProperties(IPropertyDataCache cache) {
            this.cache = cache;
        }

        [GlobalDisplayName("DIRECTORY")]
        public bool Directory {
            get {
                var dto = cache.SymlinkProps;
                string type = dto.Type;
                // Parsed case-insensitively, so "directory" and "Directory" both match; a null or
                // unrecognized type name makes Enum.Parse throw. The setter stores the enum name
                // of Directory or File.
                var symType = (SymlinkType)Enum.Parse(typeof(SymlinkType), type, true);
                return symType == SymlinkType.Directory;
            }
            set {
                cache.SetType(value ? SymlinkType.Directory.ToString() : SymlinkType.File.ToString());
            }
        }

        /// <summary>
        /// Empty so the collapsed row shows no summary text.
        /// </summary>
        public override string ToString() {
            return string.Empty;
        }
    }
}
