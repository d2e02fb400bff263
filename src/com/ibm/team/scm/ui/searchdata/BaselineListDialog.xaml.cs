/*
 * Wraps a baseline record for display in a list. DisplayName fills a resource format string with
 * the baseline's id, name and formatted creation date. A null record shows the pending label
 * instead of baseline details.
 */
using System.ComponentModel;
using System.Windows;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.searchdata
{
    public class BaselineListDialogData
    {
        private readonly BaselineDTO baselineDTO;

        public BaselineListDialogData(BaselineDTO baselineDTO)
        {
            this.baselineDTO = baselineDTO;
        }

        public BaselineDTO Baseline
        {
            get { return baselineDTO; }
        }

        /// <summary>
        /// return the string to represent the baseline in the list
        /// </summary>
        public string DisplayName
        {
            get
            {
                // A null record shows the pending text rather than failing on a missing baseline.
                if (baselineDTO != null)
                {
                    // The creation timestamp becomes a date label first, so it fills the slot that
                    // follows id and name.
                    string date = DateLabelProvider.GetDateLabelFromTimeStamp(baselineDTO.CreationDate);
                    return
                        string.Format(SCMUILibraryResources.BaselineListDialogDisplayName, baselineDTO.Id,
                                      baselineDTO.Name, date);
                }
                else
                {
                    return SCMUILibraryResources.Pending;
                }
            }
        }
    }
}
