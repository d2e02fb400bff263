using System;
using System.Collections.Generic;
using System.Xml;

namespace com.ibm.team.foundation.core.preferences {

    /// <summary>
    /// A set of user preferences, providing discrete storage for each user,
    /// workspace and Eclipse-based client installation combination. This separation
    /// avoids conflicts in storing and accessing preferences for the Eclipse-based
    /// IPE client in different contexts (different operating system logins,
    /// different client installations, multi-repository single client scenarios,
    /// etc.)
    /// 
    /// All methods in this class are thread safe. All interaction with the XML
    /// preference document must use the methods on this class and not u
    /// the underlying manager and preferences objects.
    /// </summary>
    public class UserPreferences {

        private XmlDocument document;

        private PreferencesPersistenceManager manager;

        private string preferenceGroupName;

        // Lock used to prevent concurrent writes into data structures
        static readonly object lockInstance = new object();
        // Lock used to ensure that doing a read when a write is occurring will not occur
        static readonly object lockData = new object();

        // Preference file name to instance mappings
        static Dictionary<string, UserPreferences> instanceMap = new Dictionary<string, UserPreferences>();

        /// <summary>
        /// 
        /// This method will will create a file if it does not exist or load
        /// an existing file and store all the information from that user.
        /// 
        /// If it unable to load the file, it will throw an exception
        /// </summary>
        /// <param name="fileName">of the preferences file used to load and store user preferences.  
        /// The file will be created if it does not exist.  If the file is in use, and the process has 
        /// permission to write to it, all accesses will be write-through so there should not be concurrency 
        /// problems with other running processes</param>
        public UserPreferences(String pathName) {
            // This constructor resolves the path against the current directory and does not
            // register the instance in instanceMap.
            manager = new PreferencesPersistenceManager(pathName, PreferenceConstants.DEFAULT_PREFERENCE_GROUP_NAME, false);
            preferenceGroupName = PreferenceConstants.DEFAULT_PREFERENCE_GROUP_NAME;
            document = manager.Load();
        }

        /// <summary>
        /// 
        /// This method will will create a file if it does not exist or load
        /// an existing file and store all the information from that user.
        /// 
        /// If it unable to load the file, it will throw an exception
        /// </summary>
        /// <param name="fileName">of the preferences file used to load and store user preferences.  
        /// The file will be created if it does not exist.  If the file is in use, and the process has 
        /// permission to write to it, all accesses will be write-through so there should not be concurrency 
        /// problems with other running processes</param>
        /// <param name="preferenceGroupName">the namespace of the preference file to use.  It is best to use a fully qualified
        /// name with company (reverse domain) as the prefix for this parameter</param>
        public UserPreferences(String pathName, String preferenceGroupName) {
            manager = new PreferencesPersistenceManager(pathName, preferenceGroupName, false);
            this.preferenceGroupName = preferenceGroupName;
            document = manager.Load();
        }

        /// <summary>
        /// This method will will create a file if it does not exist or load
        /// an existing file and store all the information from that user.
        /// 
        /// If it unable to load the file, it will throw an exception
        /// </summary>
        /// <param name="fileName">of the preferences file used to load and store user preferences.  
        /// The file will be created if it does not exist.  If the file is in use, and the process has 
        /// permission to write to it, all accesses will be write-through so there should not be concurrency 
        /// problems with other running processes</param>
        /// <param name="preferenceGroupName">the namespace of the preference file to use.  It is best to use a fully qualified
        /// name with company (reverse domain) as the prefix for this parameter</param>
        /// <param name="useDefaultUserArea">to true compute path under the user's application home
        /// to true to use the component's directory as the location of the preference file</param>
        public UserPreferences(String pathName, String preferenceGroupName, bool useDefaultUserArea) {
            manager = new PreferencesPersistenceManager(pathName, preferenceGroupName, useDefaultUserArea);
            this.preferenceGroupName = preferenceGroupName;
            document = manager.Load();
        }

        /// <summary>
        /// The fully qualified constructor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="document"></param>
        /// <param name="preferenceGroupName"></param>
        UserPreferences(PreferencesPersistenceManager manager, XmlDocument document, String preferenceGroupName) {
            this.manager = manager;
            this.document = document;
            this.preferenceGroupName = preferenceGroupName;
        }

        /// <summary>
        /// Returns a {@link UserPreference} object representing the contents of the specified XML node.
        /// </summary>
        /// <param name="node">an XML node containing a preference node - cannot be
        /// <code>null</code>
        /// </param>
        /// <returns>the corresponding {@link UserPreference} object - never
        /// <code>null</code>
        /// </returns>
        /// <exception cref="PreferenceException">if there is a problem with the preference node
        /// </exception>
        private static UserPreference CreateUserPreference(XmlNode node) {
            // Get the id if set
            String id = null;
            // The element name becomes the type, so types must be valid XML names.
            String type = node.Name;

            UserPreference result = null;
            XmlAttribute idAttribute = null;
            XmlAttributeCollection attributeCollection = node.Attributes;
            if (attributeCollection != null)
            {
                idAttribute = attributeCollection[PreferenceConstants.ID];
            }
            if (idAttribute != null)
            {
                id = idAttribute.Value;
            }

            // An empty id attribute is treated as no id.
            if (!String.IsNullOrEmpty(id)) {
                result = new UserPreference(type, id);
            } else {
                result = new UserPreference(type);
            }

            // Add all properties to preference
            if (attributeCollection != null)
            {
                foreach (XmlAttribute attrNode in attributeCollection)
                {
                    String name = attrNode.Name;
                    // The id attribute is kept apart from the properties, so "id" can never be a
                    // property name.
                    if (!name.Equals(PreferenceConstants.ID))
                    {
                        result.Put(name, attrNode.Value);
                    }
                }
            }

            // process child nodes
            XmlNodeList childNodes = node.ChildNodes;
            // Every child node becomes a child preference, text and comment nodes included, each
            // typed by its node name.
            if (childNodes != null)
            {
                for (int i = 0; i < childNodes.Count; i++) {
                    UserPreference child = CreateUserPreference(childNodes.Item(i));
                    result.AddChildPreference(child);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the contents of the XML preference file, returning a {@link UserPreferences} object
        /// representing all currently stored preferences.
        /// </summary>
        /// <param name="fileName">the file name of the repository preference file to load - cannot be
        /// <code>null</code>
        /// </param>
        /// <returns>the {@link UserPreferences} object for the specified filename - never
        /// <code>null</code>
        /// </returns>
        static UserPreferences LoadDefault(String fileName, String preferenceGroupName) {
            PreferencesPersistenceManager manager = new PreferencesPersistenceManager(fileName, preferenceGroupName, true);
            XmlDocument document = manager.Load();
            return new UserPreferences(manager, document, preferenceGroupName);
        }

        /// <summary>
        /// Stores a user preference - a user preference allows to store any number
        /// of non-null, non-empty {@link UserPreferenceProperty} properties, as part
        /// of an instance of this {@link UserPreference} interface.
        /// </summary>
        /// <param name="preference"> the preference to store - cannot be <code>null</code>
        /// </param>
        public void AddPreference(UserPreference preference) {
            // The preference goes under the root element and is not saved to disk until Save is
            // called.
            AddPreference(document.DocumentElement, preference);
        }

        /// <summary>
        /// Store new preferences, means that if this preference arleady exist, the new one is added in a new top-level preference in the preference store
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="preference"></param>
        private void AddPreference(XmlNode parentNode, UserPreference preference) {
            // Type and every property name must be valid XML names, or CreateElement and
            // CreateAttribute throw.
            XmlElement element = document.CreateElement(preference.Type);
            if (preference.Id != null) {
                XmlAttribute attribute = document.CreateAttribute(PreferenceConstants.ID);
                attribute.Value = preference.Id;
                element.Attributes.Append(attribute);
            }
            String[] keys = preference.GetAllPropertyNames();
            for (int i = 0; i < keys.Length; i++) {
                String key = keys[i];
                String value = preference.Get(key);
                XmlAttribute attribute = document.CreateAttribute(key);
                attribute.Value = value;
                element.Attributes.Append(attribute);
            }

            UserPreference[] children = preference.GetAllChildPreferences();
            for (int i = 0; i < children.Length; i++) {
                UserPreference child = children[i];
                AddPreference(element, child);
            }
            // Prepending puts the newest entry first, so a lookup that takes the first match
            // returns the latest one added.
            lock (lockData) {
                /* Anything added AT THE END of a preferences collection should be considered lowest 
                 * priority in fetching preferences. */
                parentNode.PrependChild(element);
            }
        }


        /// <summary>
        /// Updates a user preference (which means replacing the preference). To
        /// update a preference, the original preference retrieved from the store
        /// must be modified directly, and returned as is for storage.
        /// </summary>
        /// <param name="preference">the preference to update - cannot be <code>null</code>
        /// </param>
        public void UpdatePreference(UserPreference preference) {
            // Removes every top-level entry with the same type, or with the same type and id when
            // an id is set, then adds the one given. Other entries of that type are lost.
            RemovePreference(preference);
            AddPreference(document.DocumentElement, preference);
        }

        /// <summary>
        /// Removes a preference from the user preference store.
        /// </summary>
        /// <param name="type">       the type of the preference to be removed - cannot be
        /// <code>null</code>
        /// </param>
        public void RemovePreference(String type) {
            // With no id, every top-level preference of this type is removed.
            UserPreference toMatch = new UserPreference(type);
            RemovePreference(toMatch);
        }

        /// <summary>
        /// Removes a preference from the user preference store.
        /// </summary>
        /// <param name="type">       the type of the preference to be removed - cannot be
        /// <code>null</code>
        /// </param>
        /// <param name="id">         the identifier of the preference to store - cannot be
        /// <code>null</code>
        /// </param>
        public void RemovePreference(String type, String id) {
            UserPreference toMatch = new UserPreference(type, id);
            RemovePreference(toMatch);
        }


        /// <summary>
        /// Removes preferences that match the {@link UserPreference} input. This
        /// method allows to fetch any number of preferences without being too
        /// prescriptive - preferences can be fetched by and/or combination of type,
        /// id or properties. For example, UserPreferenceManger#removeUserPreference("type", "id")will only
        /// remove the top level preference with type "type" and id "id". UserPreferenceManger#removeUserPreference("type") and will remove all top level preference with type "type".
        ///
        /// To remove all user preferences with any type and id, pass
        /// UserPreference#ALL_PREFERENCES to this method. Don't get
        /// surprised that this method removes your cached files too!
        /// 
        /// </summary>
        /// <param name="toMatch">a predicate specifying the set of results to be returned - cannot be <code>null</code></param>
        public void RemovePreference(UserPreference toMatch) {
            // Only direct children of the root are checked, and only type and id are compared;
            // properties are ignored.
            List<XmlNode> preferencesToRemove = new List<XmlNode>(4);
            XmlNodeList childNodes = document.DocumentElement.ChildNodes;
            if (childNodes != null)
            {
                for (int i = 0; i < childNodes.Count; i++)
                {
                    XmlNode node = childNodes.Item(i);
                    // Now remove individually all the storage entries that match
                    // Match if the type and id are equal
                    if (node != null && node.Name.Equals(toMatch.Type))
                    {
                        bool checkId = toMatch.Id != null;
                        bool idMatches = false;
                        if (checkId)
                        {
                            XmlAttributeCollection userPreferenceAttributes = node.Attributes;
                            if (userPreferenceAttributes != null)
                            {
                                /* Test the id if needed */
                                if (checkId)
                                {
                                    XmlAttribute idAttribute = userPreferenceAttributes[PreferenceConstants.ID];
                                    // Ids compare by exact ordinal string equality.
                                    if (idAttribute != null && idAttribute.Value.Equals(toMatch.Id))
                                    {
                                        idMatches = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            idMatches = true;
                        }
                        /* If it should be removed, add it to the collection 
                         * Note that removal is done later, since it's not possible to 
                         * modify a collection that is being iterated through.
                         */
                        if (idMatches)
                        {
                            preferencesToRemove.Add(node);
                        }
                    }
                }
            }
            if (preferencesToRemove.Count > 0)
            {
                lock (lockData)
                {
                    foreach (var node in preferencesToRemove)
                    {
                        // Nodes are removed only after the scan, because removing them during the
                        // scan would shift the live child list.
                        node.ParentNode.RemoveChild(node);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the preferences file from disk
        /// 
        /// </summary>
        public void DeletePreferences()
        {
            manager.DeletePreferencesFile();
        }

        /// <summary>
        /// Clears all of the user preferences (used for testing purposes only).
        /// 
        /// </summary>
        public void ClearPreferences()
        {
            // RemoveAll also drops the declaration, so both are rebuilt before saving. If the
            // first load failed, isLoaded is false and Save writes nothing.
            document.RemoveAll();
            document.AppendChild(document.CreateXmlDeclaration("1.0", null, "yes")); //$NON-NLS-1$ //$NON-NLS-2$ //$NON-NLS-3$
            XmlElement element = document.CreateElement(preferenceGroupName);
            document.AppendChild(element);
            Save();
        }


        /// <summary>
        /// Gets the current preferences for use across processes.
        /// </summary>
        /// <param name="fileName">the preference file name to load</param>
        /// <returns>the user preference for the specified file name</returns>
        public static UserPreferences GetCurrentPreferences(String fileName) {
            // Loads through the user application data area and caches one instance per file name
            // for the rest of the process.
            UserPreferences currentPreference = null;

            lock (lockInstance) {
                if (!instanceMap.TryGetValue(fileName, out currentPreference)) {
                    currentPreference = LoadDefault(fileName, PreferenceConstants.DEFAULT_PREFERENCE_GROUP_NAME);
                    /* Add the preference reference to the mapping */
                    instanceMap.Add(fileName, currentPreference);
                }
            }

            return currentPreference;
        }

        /// <summary>
        /// Reloads the contents of the XML preference file, returning a {@link UserPreferences} object
        /// representing all currently stored preferences.
        /// </summary>
        /// <param name="fileName">the preference file name to load</param>
        /// <returns>the user preference for the specified file name, or null if currentPreference is null</returns>
        public static UserPreferences ReloadCurrentPreferences(String fileName)
        {
            // Returns null when the file was never loaded. The fresh instance replaces the old one
            // in instanceMap, so GetCurrentPreferences returns it from now on.
            UserPreferences currentPreference = null;

            lock (lockInstance)
            {
                if (instanceMap.TryGetValue(fileName, out currentPreference))
                {
                    currentPreference = LoadDefault(fileName, PreferenceConstants.DEFAULT_PREFERENCE_GROUP_NAME);
                    instanceMap[fileName] = currentPreference;
                }
            }

            return currentPreference;
        }

        /// <summary>
        /// Gets the current preferences for use across processes.
        /// </summary>
        /// <param name="fileName">the preference file name to load</param>
        /// <param name="preferenceGroupName">the preference group name to load</param>
        /// <returns>the user preference for the specified file name and preference group name</returns>
        public static UserPreferences GetCurrentPreferences(String fileName, String preferenceGroupName) {
            UserPreferences currentPreference = null;

            lock (lockInstance) {
                if (!instanceMap.TryGetValue(fileName, out currentPreference)) {
                    currentPreference = LoadDefault(fileName, preferenceGroupName);
                    /* Add the preference reference to the mapping */
                    instanceMap.Add(fileName, currentPreference);
                }
            }

            return currentPreference;
        }

        /// <summary>
        /// Fetches preferences based on type
        /// </summary>
        /// <param name="type">the type of preference to fetch - cannot be <code>null</code>
        /// </param>
        /// <returns>an array of {@link UserPreference} objects that match the indicated
        /// type - never <code>null</code>
        /// </returns>
        public UserPreference[] GetPreferences(String type) {
            UserPreference toMatch = new UserPreference(type);
            return this.GetPreferences(toMatch);
        }


        /// <summary>
        /// Fetches top-level preferences for a specific type and id.
        /// </summary>
        /// <param name="type">the type of preference to fetch - cannot be <code>null</code>
        /// </param>
        /// <param name="id">the id matching the preference to be fetched - cannot be
        /// <code>null</code>
        /// </param>
        /// <returns>an array of {@link UserPreference} objects that match the indicated
        /// type - never <code>null</code>
        /// </returns> 
        public UserPreference GetPreferences(String type, String id) {
            UserPreference toMatch = new UserPreference(type, id);
            UserPreference[] matches = this.GetPreferences(toMatch);
            // Matching recurses through the tree, so the first match may be a nested entry rather
            // than a top-level one.
            if (matches != null && matches.Length != 0) {
                return matches[0];
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Returns a user preference based on the preference attribute key of the specified type, 
        /// if one exists, otherwise one will be added
        /// </summary>
        /// <param name="repositoryPreferences">the UserPreferences to use</param>
        /// <param name="type">of the preference attribute to get or create</param>
        /// <param name="key">of the preference attribute to get or create</param>
        /// <param name="initialValue">of the preference attribute to set, in the case it needs to be created.  Cannot be null, use emtpy string if need be.</param>
        /// <returns>a user preference, may or may not be new</returns>
        public static UserPreference GetPreference(UserPreferences repositoryPreferences, String type, String key, String initialValue) {
            // Looks for an entry of this type that has the attribute at all, whatever its value.
            // If none exists, the key is added to the first entry of the type or to a new entry,
            // and the file is saved.
            UserPreference preference = repositoryPreferences.GetPreferenceByAttributeKey(type, key);
            if (preference == null) {
                /* It is OK that this check is not under the read lock. The worst case scenario is that the preference 
                 * has been set with another value, which would be changed here, but it is best effort anyway.
                 */
                UserPreference[] existingPreferences = repositoryPreferences.GetPreferences(type);
                if (existingPreferences != null && existingPreferences.Length != 0) {
                    /* Attribute not existing, but there at least is a top-level preference, so add on to it */
                    preference = existingPreferences[0];
                    // UpdatePreference removes all entries of this type, so only this first one,
                    // now with the new key, survives.
                    preference.Put(key, initialValue);
                    repositoryPreferences.UpdatePreference(preference);
                } else {
                    /* Nothing exist, create a new preference */
                    preference = new UserPreference(type);
                    preference.Put(key, initialValue);
                    repositoryPreferences.AddPreference(preference);
                }

                repositoryPreferences.Save();
            }
            return preference;
        }

        /// <summary>
        /// Returns a matching user preference for the given attribute (simple user preferences only, not child preferences), or null if none exists
        /// </summary>
        /// <param name="type"></param>
        /// <param name="attributeKey"></param>
        /// <returns></returns>
        private UserPreference GetPreferenceByAttributeKey(String type, String attributeKey) {
            UserPreference toMatch = new UserPreference(type);
            /* Include the empty string attribute to test against */
            toMatch.Put(attributeKey, String.Empty);
            UserPreference[] existingPreferences = this.GetPreferences(toMatch);
            if (existingPreferences != null && existingPreferences.Length != 0) {
                return existingPreferences[0];
            }
            return null;
        }

        /// <summary>
        /// Set a value for a specific key (attribute) of a given top-level preference e.g.  compare : value
        /// </summary>
        /// <param name="type">e.g com.ibm.team.scc.toolpreferences.compare</param>
        /// <param name="key">e.g. compare</param>
        /// <param name="value">e.g. C:\Program Files...\examplecompare.exe</param>
        public static void SetPreference(UserPreferences repositoryPreferences, String type, String key, String value) {
            // Writes the value twice, once in GetPreference if the key was missing and again here,
            // and saves each time.
            UserPreference preference = GetPreference(repositoryPreferences, type, key, value);

            preference.Put(key, value);
            repositoryPreferences.UpdatePreference(preference);

            repositoryPreferences.Save();
        }

        /// <summary>
        /// 
        /// Fetches the preferences based on the specified matching criteria
        /// </summary>
        /// <param name="toMatch">a predicate specifying the set of results to be returned - cannot be <code>null</code>
        /// </param>
        /// <returns>an array of {@link UserPreference} objects that match the indicated
        /// magtch5ubg predicate - never <code>null</code>
        /// </returns>
        private UserPreference[] GetPreferences(UserPreference toMatch) {
            List<UserPreference> preferences = new List<UserPreference>();
            lock (lockData) {
                GetPreferences(document.DocumentElement, toMatch, preferences);
            }
            return preferences.ToArray();
        }

        /// <summary>
        /// Get the user preference
        /// </summary>
        /// <param name="parentNode">the parent XML document node</param>
        /// <param name="toMatch">the matching criteria with the top-level preference</param>
        /// <param name="preferenceList">a list of preferences found matching the criteria</param>
        private static void GetPreferences(XmlNode parentNode, UserPreference toMatch, List<UserPreference> preferenceList) {
            if (parentNode == null) {
                return;
            }

            XmlNodeList nodeList = parentNode.ChildNodes;
            if (nodeList != null) {
                for (int i = 0; i < nodeList.Count; i++) {
                    XmlNode node = nodeList[i];

                    /* Find all top-level preferences with the specific type */
                    if (node.Name.Equals(toMatch.Type)) {
                        // When both an id and properties are given, either one matching is enough:
                        // the tests are ORed, not ANDed.
                        bool checkId = toMatch.Id != null;

                        List<String> userPreferenceNames = new List<String>(toMatch.GetAllPropertyNames());
                        bool checkProperties = userPreferenceNames.Count > 0;

                        /* If not checking IDs or properties, just return true and proceed to child nodes.
                         * If there are checks to be done, delve into the attributes 
                         */
                        bool addNode = !(checkId || checkProperties);
                        if (!addNode) {
                            XmlAttributeCollection userPreferenceAttributes = node.Attributes;
                            if (userPreferenceAttributes != null) {
                                /* Test the id if needed */
                                if (checkId) {
                                    XmlAttribute idAttribute = userPreferenceAttributes[PreferenceConstants.ID];
                                    if (idAttribute != null && idAttribute.Value.Equals(toMatch.Id)) {
                                        addNode = true;
                                    }
                                }
                                /* Test the properties if needed - match any */
                                if (checkProperties) {
                                    foreach (String name in userPreferenceNames) {
                                        XmlAttribute attributeNode = userPreferenceAttributes[name];
                                        if (attributeNode != null) {
                                            addNode = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (addNode) {
                            UserPreference preference = CreateUserPreference(node);
                            preferenceList.Add(preference);
                        }
                        /* A top-level preference may be buried further down in the tree 
                         * so continue searching for more preferences at the subsequent levels by recursive descent 
                         */
                        GetPreferences(nodeList[i], toMatch, preferenceList);
                    }
                }
            }
        }

        /// <summary>
        /// Clear and removes all preferences.
        /// </summary>
        public void Clear() {
            /* No resets on this area */
            document.RemoveAll();
            document.AppendChild(document.CreateXmlDeclaration("1.0", null, "yes")); //$NON-NLS-1$ //$NON-NLS-2$ //$NON-NLS-3$
            document.AppendChild(document.CreateElement(preferenceGroupName));
        }

        /// <summary>
        /// Saves all preferences to disk.
        /// 
        /// </summary>
        public void Save() {
            // back synch the preferences
            lock (lockInstance) {
                /* From Preferences Persistence Manager: Always overwrite existing document due to performance issues with saving the 
                 * document in increment fashion, i.e. use the synchronized block.
                 */
                manager.Save(document);
            }
        }

        /// <summary>
        /// Gets the name of the preferences store folder.
        /// 
        /// </summary>
        public String GetPreferencesFolder()
        {
            // Holds the user data preferences folder, or the current directory at construction
            // time.
            return manager.PreferencesFolder;
        }
    }
}
