using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.filesystem.client.dilemma
{
    /*
	 * Partial Deliver to inform user about changes in incoming changesets
     * And generate a list of changesets/files which user had selected for partial deliver.
	 */
    public class PartialDeliverDilemma
    {
        /// <summary>
        /// Sets begin empty and never null, so entries can be added without a null check;
        /// duplicates are dropped.
        /// </summary>
        public HashSet<string> FileList { get; set; }
        public HashSet<string> AdditionList { get; set; }
        public HashSet<string> DeletionList { get; set; }

		public PartialDeliverDilemma() {
			FileList = new HashSet<string> ();
			AdditionList = new HashSet<string> ();
			DeletionList = new HashSet<string> ();
		}
    }
}
