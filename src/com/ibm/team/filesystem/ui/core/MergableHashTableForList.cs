using System;
using System.Collections;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.ui.core
{

    /// <summary>
    /// Subclass of Hashtable that assumes that values are lists of T (generic type).
    /// This class is used to merge list of objects T into an existing list when they
    /// have the same key.
    /// </summary>
    /// <typeparam name="T">the generic type of the object in a list</typeparam>
    public class MergableHashTableForList<T> : Hashtable where T : class
    {
        /// <summary>
        /// Adds the given element (value and key) in the hashtable. The value
        /// is expected to be of type List of T. If the key is already in the table
        /// the contents of the value - a list of T - will be merged into the existing
        /// list.
        /// </summary>
        /// <param name="key">a non-null key</param>
        /// <param name="value">a non-null list of T</param>
        public override void Add(Object key, Object value)
        {
            // A value that is not a List<T> becomes null here and throws once it is merged; for a
            // new key it is stored as given.
            List<T> listOfT = value as List<T>;

            // If the key already exists in the table, we need to merge
            // the new value with the existing one.
            if (this.ContainsKey(key))
            {
                // The existing list
                List<T> listInTable = this[key] as List<T>;

                // Merge the new value with the existent one.
                foreach (T elem in listOfT)
                {
                    // The incoming elements are appended to the list already stored, so the stored
                    // list object changes in place and duplicates are kept.
                    listInTable.Add(elem);
                }
            }
            // Call the parent add method.
            else
            {
                base.Add(key, value);
            }
        }
    }
}
