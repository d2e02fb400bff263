/*
 * Lets property grid categories named "Jazz" or "Baseline" appear with localized text from
 * SCMUILibraryResources. Any other name falls back to the framework's own category lookup.
 */
using System.ComponentModel;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.jazzproperties
{
    public class GlobalCategoryAttribute : CategoryAttribute
    {

        public const string CATEGORY_JAZZ = "Jazz";
        public const string CATEGORY_BASELINE = "Baseline";

        public GlobalCategoryAttribute(string category) : base(category) { }

        protected override string GetLocalizedString(string value)
        {
            switch (value)
            {
                case CATEGORY_JAZZ:
                    return SCMUILibraryResources.CATEGORY_JAZZ;
                case CATEGORY_BASELINE:
                    return SCMUILibraryResources.CATEGORY_BASELINE;
                default:
                    // The base lookup handles the framework's standard category names; for any
                    // other name its result decides what is shown.
                    return base.GetLocalizedString(value);
            }
        }

    }
}
