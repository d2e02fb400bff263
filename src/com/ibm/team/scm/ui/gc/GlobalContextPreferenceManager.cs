/*
 * Keeps, for each sandbox path, a list of global contexts and the current one in a user
 * preferences file. Each sandbox has one preference node keyed by its path. That node has a child
 * per context, keyed by the context's LocationUri and holding its name, plus a current entry that
 * holds the current context's LocationUri. Saving a context moves it to the front and makes it
 * current; removing one clears current only if it was current. Changes are handed over with
 * UpdatePreference, and Save calls the preferences object's Save.
 */
using System.Collections.Generic;

using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.scm.ui.gc
{
    /// <summary>
    /// The global configurations stored for one sandbox, most recent first, and which of them is
    /// the current one. Kept in the user preference file <code>globalcontexts.prefs</code>.
    /// </summary>
    public class GlobalContextPreferenceManager : AbstractPersistenceManager
    {
        private const string PREFS_FILE = "globalcontexts.prefs";
        private const string SANDBOX = "sandbox";
        private const string CONTEXT = "context";
        private const string NAME = "name";
        private const string CURRENT = "current";

        private readonly string sandboxPath;
        private readonly UserPreferences preferences;

        public GlobalContextPreferenceManager(string sandboxPath)
        {
            this.sandboxPath = sandboxPath;
            this.preferences = UserPreferences.GetCurrentPreferences(PREFS_FILE);
        }

        /// <summary>
        /// With create false, a sandbox with nothing stored yields null. With create true a new
        /// node is made, but preferences only holds it once UpdatePreference is called with it.
        /// </summary>
        private UserPreference GetSandboxPreference(bool create)
        {
            UserPreference sandboxPref = preferences.GetPreferences(SANDBOX, sandboxPath);
            if (sandboxPref == null && create)
            {
                sandboxPref = new UserPreference(SANDBOX, sandboxPath);
            }
            return sandboxPref;
        }

        public List<GlobalContext> GetGlobalContexts()
        {
            List<GlobalContext> contexts = new List<GlobalContext>();
            UserPreference sandboxPref = GetSandboxPreference(false);
            if (sandboxPref != null)
            {
                // Contexts come back in the stored child order, which SaveGlobalContext keeps most
                // recent first.
                foreach (UserPreference pref in sandboxPref.GetAllChildPreferencesOfType(CONTEXT))
                {
                    contexts.Add(new GlobalContext(sandboxPath, pref.Id, pref.Get(NAME)));
                }
            }
            return contexts;
        }

        public bool IsCurrentGlobalContext(GlobalContext context)
        {
            UserPreference sandboxPref = GetSandboxPreference(false);
            // A null context, or no stored sandbox, gives false.
            return sandboxPref != null && context != null && context.LocationUri == sandboxPref.Get(CURRENT);
        }

        /// <summary>
        /// Stores the context first in the list and makes it the current one.
        /// </summary>
        public void SaveGlobalContext(GlobalContext context)
        {
            // context must be non-null here, unlike in RemoveGlobalContext.
            UserPreference sandboxPref = GetSandboxPreference(true);
            // Drops an earlier entry for the same LocationUri, so each context appears once and
            // its name is replaced.
            UserPreference old = sandboxPref.GetChildPreference(CONTEXT, context.LocationUri);
            if (old != null)
            {
                sandboxPref.RemoveChildPreference(old);
            }
            // The other children are copied into a list before removal, because the loop removes
            // them from the node being read. They are added back after the new entry so that it
            // comes first. For example, stored [B, A] becomes [A, B] when A is saved, and [C, B,
            // A] when C is saved.
            List<UserPreference> others = new List<UserPreference>(sandboxPref.GetAllChildPreferencesOfType(CONTEXT));
            foreach (UserPreference pref in others)
            {
                sandboxPref.RemoveChildPreference(pref);
            }
            UserPreference contextPref = new UserPreference(CONTEXT, context.LocationUri);
            contextPref.Put(NAME, context.Name);
            sandboxPref.AddChildPreference(contextPref);
            foreach (UserPreference pref in others)
            {
                sandboxPref.AddChildPreference(pref);
            }
            // Makes the saved context current even if another one was current before.
            sandboxPref.Put(CURRENT, context.LocationUri);
            preferences.UpdatePreference(sandboxPref);
        }

        public void RemoveGlobalContext(GlobalContext context)
        {
            UserPreference sandboxPref = GetSandboxPreference(false);
            if (sandboxPref == null || context == null)
                return;
            UserPreference pref = sandboxPref.GetChildPreference(CONTEXT, context.LocationUri);
            if (pref != null)
            {
                sandboxPref.RemoveChildPreference(pref);
            }
            // Current is cleared only when the removed context was the current one, and no other
            // context becomes current.
            if (context.LocationUri == sandboxPref.Get(CURRENT))
            {
                sandboxPref.Remove(CURRENT);
            }
            preferences.UpdatePreference(sandboxPref);
        }

        public override void Save()
        {
            preferences.Save();
        }
    }
}
