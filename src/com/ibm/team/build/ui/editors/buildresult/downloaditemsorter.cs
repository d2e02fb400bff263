using com.ibm.team.build.data;
using System.Collections.Generic;
using com.ibm.team.build.util;
namespace com.ibm.team.build.ui.editors.buildresult
{
    class DownloadItemSorter : IComparer<DownloadItem>
    {
        private string sortColumnKey;
        private string sortOrderKey;

        /// <summary>
        /// Default Constructor. This defaults to sorting 
        /// by Download label.
        /// </summary>
        public DownloadItemSorter()
        {
            this.sortColumnKey = null;
            this.sortOrderKey = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DownloadItemSorter(string sortColumnKey, string sortOrderKey)
        {
            this.sortColumnKey = sortColumnKey;
            this.sortOrderKey = sortOrderKey;
        }

        /// <summary>
        /// Compare the two DownloadItems using the following scheme
        /// 
        /// 1. Sorting Specified - Sort based on a user preference
        ///     This is the user's last clicked column on the LogContributionTab's download list.
        ///     We store this in the user Preferences.
        /// 2. If sorting isn't specified (or the first time this dialog is launched) - Do the default sort
        ///     First, compare the label
        ///     If label is the same, compare the name
        /// </summary>
        public int Compare(DownloadItem x, DownloadItem y)
        {
            // With preference keys set, the column and direction are re-read from preferences on
            // every comparison.
            int comp = 1;

            // Sorting specified
            if (!string.IsNullOrEmpty(this.sortColumnKey) && !string.IsNullOrEmpty(this.sortOrderKey))
            {
                string sortColumn = BuildPreferenceManager.GetPreferenceValue(this.sortColumnKey);
                string sortOrder = BuildPreferenceManager.GetPreferenceValue(this.sortOrderKey);

                switch (sortColumn)
                {
                    case "Description":
                        comp = null == x.Description ? 1 :
                            (x.Description.CompareTo(y.Description) == 0 ? (null == x.Name ? 1 : x.Name.CompareTo(y.Name)) : x.Description.CompareTo(y.Description));
                        break;
                    case "Name":
                        comp = null == x.Name ? 1 : x.Name.CompareTo(y.Name);
                        break;
                    case "SizeInternal":
                        // Differences that overflow int wrap around when cast, so large sizes
                        // can give the wrong sign.
                        comp = (int)(x.SizeInternal - y.SizeInternal);
                        comp = 0 == comp ? (null == x.Name ? 1 : x.Name.CompareTo(y.Name)) : comp;
                        break;
                    case "ContributedTime":
                        comp = x.ContributedTime.CompareTo(y.ContributedTime);
                        comp = 0 == comp ? (null == x.Name ? 1 : x.Name.CompareTo(y.Name)) : comp;
                        break;
                    default:
                        comp = null == x.Label ? 1 :
                            (x.Label.CompareTo(y.Label) == 0 ? (null == x.Name ? 1 : x.Name.CompareTo(y.Name)) : x.Label.CompareTo(y.Label));
                        break;
                }

                // Anything other than a true value, including a missing preference, reverses the
                // order into descending.
                if (!BuildPreferenceManager.IsTrueValue(sortOrder))
                {
                    comp *= -1;
                }

                return comp;
            }

            // Default sorting
            if (x.Label != null)
            {
                comp = x.Label.CompareTo(y.Label);
                if (comp == 0)
                {
                    if (x.Name == null)
                    {
                        return 1;
                    }
                    else
                    {
                        return x.Name.CompareTo(y.Name);
                    }
                }
                return comp;
            }

            return comp;
        }

    }
}
