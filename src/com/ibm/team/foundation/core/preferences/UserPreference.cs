using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.exception;
using System.Threading;
using com.ibm.team.foundation.core.resources;

namespace com.ibm.team.foundation.core.preferences {
    /// <summary>
    /// Allows to store simple user preferences on the local machine.
    /// 
    /// A top-level preference is identified by an arbitrary, non-empty string type
    /// and an optional, arbitrary non-empty string key. Within a top-level
    /// preference, any number of non-empty, non-null "property name" and "value"
    /// pairs can be stored. This object allows to access all stored data.
    /// Top-level preferences can also contain or any number of sub-preferences. In
    /// the same way as top-level preferences, sub-preferences are identified by a
    /// non-empty string type and an optional non-empty string key. Within a
    /// sub-preference, any number of non-empty, non-null "property name"/"value"
    /// pairs can also be stored.
    /// 
    /// Both top-level and sub-preferences allow to store user preferences.
    /// 
    /// Thread safety
    /// 
    /// This object is NOT thread safe.
    /// 
    /// STABLE This class is part of a stable interface.
    /// </summary>
    public class UserPreference {

        private string id;

        private string type;

        /// <summary>
        /// Names are unique keys, so putting an existing name replaces its value and the order of
        /// names is not fixed.
        /// </summary>
        private Dictionary<string, string> properties = new Dictionary<string, string>();

        private List<UserPreference> childPreferences = new List<UserPreference>();

        /// <summary>
        /// Constructs a new preference for the indicated type with no identifier.
        /// 
        /// Does not persist this preference. The only way to persist preferences is via the
        /// user preference store.
        /// </summary>
        /// <param name="type">       the type of preference to store - cannot be <code>null</code>-
        /// by convention, preference types are given reverse domain qualified
        /// names such as "com.ibm.team.ipe.preferences.scm"
        /// </param>
        public UserPreference(String type)
        {
            this.type = type;
            // A null id means no id attribute is written, and such a preference matches only on
            // type.
            this.id = null;
        }

        /// <summary>
        /// Constructs a new preference for the indicated type and identifier.
        /// </summary>
        /// <param name="type">       the type of preference to store - cannot be <code>null</code>-
        /// by convention, preference types are given reverse domain qualified
        /// names such as "com.ibm.team.ipe.preferences.scm"
        /// </param>
        /// <param name="id">         the identifier of the preference to store - cannot be
        /// <code>null</code> - this should generally be a new UUID - see
        /// {@link java.rmi.server.UID}
        /// </param>
        public UserPreference(String type, String id)
        {
            this.type = type;
            this.id = id;
        }

        /// <summary>
        /// The identifier of this preference
        /// </summary>
        /// <returns>the identifier of this preference - should never be <code>null</code>
        /// </returns>
        public String Id
        {
            get { return id; }
        }

        /// <summary>
        /// The type of this preference
        /// </summary>
        /// <returns>the type of this preference - should never be <code>null</code>
        /// </returns>
        public String Type
        {
            get { return type; }
        }

        /// <summary>
        /// Stores a property name/value pair for this preference
        /// </summary>
        /// <param name="name">       the property name to store - cannot be <code>null</code>
        /// </param>
        /// <param name="value">      the property value to store - cannot be <code>null</code>
        /// </param>
        public void Put(String name, String value)
        {
            if (name == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_NAME);
            }
            if (value == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_VALUE);
            }
            // Empty strings are accepted as names and values; only null is rejected.
            properties[name] = value;
        }

        /// <summary>
        /// Gets the value of a property - may be <code>null</code>
        /// </summary>
        /// <param name="name">       the property name whose value to get - cannot be <code>null</code>
        /// </param>
        /// <returns>the value of the property name if set, otherwise <code>null</code>
        /// </returns>
        public String Get(String name)
        {
            if (name == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_NAME);
            }
            string preference = null;
            // A missing name gives null, not an exception.
            properties.TryGetValue(name, out preference);
            return preference;
        }

        /// <summary>
        /// Removes the preference from the user preference store.
        /// </summary>
        /// <param name="name">       the property name to remove - cannot be <code>null</code>
        /// </param>
        public void Remove(String name)
        {
            if (name == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_NAME);
            }
            properties.Remove(name);
        }

        /// <summary>
        /// Lists all the property names stored in this preference
        /// </summary>
        /// <returns>the names of all the properties stored in this preference
        /// </returns>
        public String[] GetAllPropertyNames()
        {
            Dictionary<String, String>.KeyCollection keys = properties.Keys;
            String[] names = new String[keys.Count];
            keys.CopyTo(names, 0);
            return names;
        }

        /// <summary>
        /// Adds a sub-preference (or child preference) for this preference.
        /// </summary>
        /// <param name="preference">the preference data to store - cannot be <code>null</code>
        /// </param>
        /// <exception cref="PreferenceException">if there is a problem adding the sub-preference.
        /// </exception>
        public void AddChildPreference(UserPreference preference)
        {
            // The cast cannot fail for a non-null argument, so only null is caught here. The same
            // child may be added more than once.
            UserPreference child = preference;
            if (child == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF);
            }
            childPreferences.Add(child);
        }

        /// <summary>
        /// Removes a sub-preference (or child preference) for this preference.
        /// 
        /// Does not remove any other preferences or child preferences
        /// 
        /// </summary>
        /// <param name="preference">the preference data to remove - cannot be <code>null</code>
        /// </param>
        /// <exception cref="PreferenceException">if there is a problem adding the sub-preference.
        /// </exception>
        public void RemoveChildPreference(UserPreference preference)
        {
            UserPreference candidate = preference;
            if (candidate == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF);
            }
            // Removes every child with the same type and id. Id is compared with Equals on the
            // candidate's Id, and a candidate built without an id matches on type only.
            childPreferences.RemoveAll(
                delegate(UserPreference child)
                {
                    // Remove entry if matches
                    if (candidate.Type.Equals(child.Type))
                    {
                        if (candidate.Id == null || candidate.Id.Equals(child.Id))
                        {
                            return true;
                        }
                    }
                    return false;
                });
        }

        /// <summary>
        /// Returns the contents of all child preferences for this top-level preference
        /// 
        /// </summary>
        /// <returns> the contents of all child preferences for this top-level preference - never
        /// <code>null</code>
        /// </returns>
        public UserPreference[] GetAllChildPreferences()
        {
            return childPreferences.ToArray();
        }

        /// <summary>
        /// Returns the child preferences for this preference that match the specified type.
        /// 
        /// The list can only be filtered based on type. If null or empty values are return all child preferences.
        /// If an empty list is returned, there are no matching child preferences. See {@link
        /// org.eclipse.ei.IUserPreferenceStore#addUserPreference(String, String, Map)} for the sub-preferences
        /// data and structure.
        /// 
        /// The empty string is a valid value any key to additional filter matching child preferences when calling getChildPreferences().  The empty string signifies matching on any value of key. Remember this is how attribute matching is done in the UserPreferenceStore.addUserPreference(type, key, value).
        /// </summary>
        /// <param name="type">      the type of the sub-preferences to match - cannot be <code>null</code>
        /// </param>
        /// <returns>the matching array of the child sub-preferences - can be empty if none match
        /// - never <code>null</code>
        /// </returns>
        /// <exception cref="PreferenceException">if there is a problem adding the sub-preference.
        /// </exception>
        public UserPreference[] GetAllChildPreferencesOfType(String type)
        {
            if (type == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_TYPE);
            }
            return childPreferences.FindAll(
                delegate(UserPreference child)
                {
                    // Include entries that match the type
                    if (type.Equals(child.Type))
                    {
                        return true;
                    }
                    return false;
                }).ToArray();
        }

        /// <summary>
        /// 
        /// Searches for a specific child preference based on type and id of a top-level preference
        /// </summary>
        /// <param name="type">of the child preference to find</param>
        /// <param name="id">of the child preference to find</param>
        /// <returns></returns>
        public UserPreference GetChildPreference(String type, String id)
        {
            if (type == null)
            {
                throw new PreferenceException(CoreResources.NULL_PREF_TYPE);
            }
            List<UserPreference> matches = childPreferences.FindAll(
                delegate(UserPreference child)
                {
                    // Include entries that match the type and id
                    if (type.Equals(child.Type) && (id == null || id.Equals(child.Id)))
                    {
                        return true;
                    }
                    return false;
                });

            if (matches != null && matches.Count != 0)
            {
                return matches.ToArray()[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Clears all properties and child preferences. Note that the underlying preference store
        /// must be saved in order for the changes to be persisted.
        /// </summary>
        public void Clear() {
            // Only the in-memory object is changed; nothing is written until the store is saved.
            properties.Clear();
            childPreferences.Clear();
        }
    }
}
