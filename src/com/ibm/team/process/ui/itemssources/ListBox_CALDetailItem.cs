/*
 * Wraps a ContributorLicenseTypeDTO for display in a list, pairing it with a combined display
 * name; both values are fixed once constructed.
 */
namespace com.ibm.team.process.ui.itemssources
{
    using com.ibm.team.repository;

    public class ListBox_CALDetailItem
    {
        private string name;
        private System.Uri icon;
        private ContributorLicenseTypeDTO handle;

        /// <summary>
        /// The handle must not be null, because its properties are read before anything is stored.
        /// </summary>
        public ListBox_CALDetailItem(ContributorLicenseTypeDTO handle)
        {
            // The name joins the product name and type name with a hyphen, so product "A" and name
            // "B" give "A-B".
            Name = handle.ProductName + "-" + handle.Name;
            Handle = handle;
        }

        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }

        public ContributorLicenseTypeDTO Handle
        {
            get
            {
                return handle;
            }
            private set
            {
                handle = value;
            }
        }
    }
}
