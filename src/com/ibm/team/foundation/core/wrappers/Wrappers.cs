using System;

namespace com.ibm.team.foundation.core.wrappers
{
    /// <summary>
    /// Wrapper for any team object.
    /// </summary>
    public abstract class Wrapper
    {
        /// <summary>
        /// Returns the repository url for the item
        /// </summary>
        public abstract String RepositoryURL { get; }

        /// <summary>
        /// Whether this wrapper's object can support favorites.
        /// </summary>
        public bool SupportsFavorites { get; set; }

        /// <summary>
        /// The context of the item. Its use is for favorites reconstitution.
        /// If the item is also in the drag data, and wrapperContext is not null,
        /// then the item will not support params when being added to a favorites editorinput.
        /// </summary>
        public WrapperContext? ContextHint { get; set; }

        /// <summary>
        /// The view context of the item. Its use is for favorites reconstitution.
        /// </summary>
        public WrapperViewContext? ViewHint { get; set; }

        /// <summary>
        /// Favorites stay off unless a subclass turns them on.
        /// </summary>
        public Wrapper()
        {
            // default to false, and only enable favorites when it's especially handled.
            this.SupportsFavorites = false;
        }

        /// <summary>
        /// Throws ArgumentNullException for both null and empty; the message begins with the given
        /// name.
        /// </summary>
        protected static void AssertNotNullOrEmpty(String name, String arg)
        {
            if (String.IsNullOrEmpty(arg))
            {
                throw new ArgumentNullException(name + " must not be null or empty"); //$NON-NLS-1$
            }

        }

        /// <summary>
        /// The message says "or empty", but only null is checked here.
        /// </summary>
        protected static void AssertNotNull(String name, Object arg)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(name + " must not be null or empty"); //$NON-NLS-1$
            }
        }

        /// <summary>
        /// Returns the WrapperData representing the wrapped object. This is automatically generated
        /// as the item rtc object.
        /// </summary>
        public virtual WrapperData GetWrapperData()
        {
            // Item and query objects do not really support a wrapper data,
            // since they do not have a best name to query and return back.
            // Other custom/contributed objects are also not guaranteed to have 
            // registered wrapper data.
            //
            return new WrapperData() { RepoURL = this.RepositoryURL };
        }
    }

    /// <summary>
    /// Wrapper data holds a serializable form of a wrapped RTC core object.
    /// Since each wrapped object can return the WrapperData, the receiver logic can request from
    /// the registry to load the corresponding item wrapper from the repo and item id.
    /// </summary>
    public class WrapperData
    {
        /// <summary>
        /// Not serialized, used only for resolution to the right repository.
        /// </summary>
        public String RepoURL { get; set; }

        /// <summary>
        /// Repository Id of the item
        /// </summary>
        public String RepoId { get; set; }

        /// <summary>
        /// Built from the wrapper object name, itemID and typeID
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Item ID of the object
        /// </summary>
        public String ItemId { get; set; }

        /// <summary>
        /// Type ID of the object
        /// </summary>
        public String TypeId { get; set; }

        /// <summary>
        /// owning project area item id of this item
        /// </summary>
        public String OwiningPA { get; set; }

        /// <summary>
        /// contains owning processArea Item(licensed) information
        /// </summary>
        public String OwningProcessArea { get; set; }

        /// <summary>
        /// Icon Uri of the object
        /// </summary>
        public Uri IconUri { get; set; }

        /// <summary>
        /// Combines the given strings into a configId-itemId 
        /// </summary>        
        public static String CombineIds(String id1, String id2)
        {
            // Example: ("cfg", "item") gives "cfg::item". GetItemIds splits it back only when
            // neither id contains "::".
            return String.Format("{0}::{1}", id1, id2); //$NON-NLS-1$
        }

        /// <summary>
        /// Returns true only when there are exactly two parts after dropping empty ones. Both out
        /// values are null whenever it returns false.
        /// </summary>
        public static Boolean GetItemIds(String combinedString, out String itemid, out String queryId)
        {
            itemid = queryId = null;
            if (!String.IsNullOrEmpty(combinedString))
            {
                // Because empty entries are dropped, "::x" gives a single part and fails, and
                // "a::::b" splits into two parts and succeeds.
                String[] ids = combinedString.Split(new String[] { "::" }, StringSplitOptions.RemoveEmptyEntries); //$NON-NLS-1$
                if (ids.Length == 2)
                {
                    itemid = ids[0];
                    queryId = ids[1];
                    return true;
                }
            }
            return false;
        }
    }
}
