/*
 * Exposes a snapshot's name and creation date, plus the URL of the repository it comes from, as
 * read-only properties for a snapshot list dialog.
 */
using com.ibm.team.scm.rich.rest.dto;
using System;
using System.Linq;

namespace com.ibm.team.scm.ui.searchdata
{   
    public class SnapshotListDialogData
    {
        private readonly ScmSnapshot snapshot;       
        
        public SnapshotListDialogData(ScmSnapshot snapshot, string RepositoryURL) {
            this.snapshot = snapshot;
            this.RepositoryURL = RepositoryURL;
        }
        
        public ScmSnapshot BaselineSet {
            get {
                return this.snapshot;
            }
        }
        
        public string DisplayName {
        	get {
                return this.snapshot.Name;
            }
        }
        
        //Date of the snapshot creation
        public string DateTime {
            get {
                // Returns the creation date string exactly as the snapshot holds it, with no
                // parsing or formatting.
                return this.snapshot.CreationDate;
            }	
        }
        
        //URL of the repository the snapshot comes from
        public string RepositoryURL { get; private set; }
    }
}
