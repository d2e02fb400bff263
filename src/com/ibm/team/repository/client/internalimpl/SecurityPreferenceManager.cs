/*
 * Persists enabled flags for TLS 1.1 and TLS 1.2 in "security.prefs" and copies them into
 * ClientEnvironment.CurrentPreferenceProvider. The lazily created singleton loads the file and
 * finds or creates one node per protocol with id "1". It pushes each node's flag into the
 * provider, then listens for SecurityPreferenceChanged events. An event carrying TLS 1.1 or 1.2
 * arguments rewrites the matching node and saves the file; the provider flags are set only at
 * construction.
 */
using System;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.core.preferences.args;

namespace com.ibm.team.repository.client.internalimpl
{
    public class SecurityPreferenceManager
    {
        private readonly UserPreferences securityPreferences;
        private UserPreference tls11Node;
        private UserPreference tls12Node;
        private const string DEFAULT_FILE_NAME = "security.prefs";
        private const string TLS11 = "tls11";
        private const string TLS12 = "tls12";
        private const string ENABLED = "enabled";
        private const string DEFAULT_ID = "1";
        private static SecurityPreferenceManager instance;
        private static Object lockClass = new object();
        public static SecurityPreferenceManager Instance
        {
            get
            {
                // The lock ensures the instance is created only once even when several threads
                // read Instance together.
                lock (lockClass)
                {
                    if (instance == null) instance = new SecurityPreferenceManager();
                }
                return instance;
            }
        }

        private SecurityPreferenceManager() : this(DEFAULT_FILE_NAME)
        {
        }

        private SecurityPreferenceManager(String fileName)
        {
            // Order matters here: both nodes must exist before IsTlsEnabled reads them, and the
            // event subscription comes last so no change is handled before both node fields are
            // set.
            securityPreferences = UserPreferences.GetCurrentPreferences(fileName);
            tls11Node = GetRootNode(TLS11);
            tls12Node = GetRootNode(TLS12);
            ClientEnvironment.CurrentPreferenceProvider.EnableTls11 = IsTlsEnabled(tls11Node);
            ClientEnvironment.CurrentPreferenceProvider.EnableTls12 = IsTlsEnabled(tls12Node);
            CoreEventsMediator.DefaultInstance.SecurityPreferenceChanged +=
                new EventHandler<EventArgs>(UpdatePreferenceCache);
        }

        public void ChangeTlsStatus(UserPreference tlsNode, bool enabled)
        {
            if (null != securityPreferences && null != tlsNode)
            {
                UpdateRootElement(tlsNode, enabled);
                securityPreferences.Save();
            }
        }

        public bool IsTlsEnabled(UserPreference tlsNode)
        {
            if (null != securityPreferences && null != tlsNode)
            {
                String flagValue = tlsNode.Get(ENABLED);
                bool result;
                // Missing or unparsable text leaves result false; for example "yes" reads as
                // disabled, while text Boolean accepts, such as "True" or "false", is honoured.
                Boolean.TryParse(flagValue, out result);
                return result;
            }
            // With no preferences or no node, the provider's DefaultTls is returned instead of
            // false.
            return ClientEnvironment.CurrentPreferenceProvider.DefaultTls;
        }

        private UserPreference GetRootNode(String tls)
        {
            UserPreference rootNode = null;
            if (null != securityPreferences)
            {
                rootNode = securityPreferences.GetPreferences(tls, DEFAULT_ID);
                // A missing node is created with DefaultTls as its flag and added to the
                // preference set; the file is only written when ChangeTlsStatus saves.
                if (null == rootNode) rootNode = AddRootElement(tls, ClientEnvironment.CurrentPreferenceProvider.DefaultTls);
            }
            return rootNode;
        }

        private void UpdateRootElement(UserPreference tlsNode, bool enabled)
        {
            tlsNode.Remove(ENABLED);
            tlsNode.Put(ENABLED, Convert.ToString(enabled));
            securityPreferences.UpdatePreference(tlsNode);
        }

        private UserPreference AddRootElement(String tls, bool enabled)
        {
            UserPreference tlsNode = new UserPreference(tls, DEFAULT_ID);
            tlsNode.Put(ENABLED, Convert.ToString(enabled));
            securityPreferences.AddPreference(tlsNode);
            return tlsNode;
        }

        private void UpdatePreferenceCache(object sender, EventArgs e)
        {
            if (e is Tls11PreferenceEventArgs)
            {
                Tls11PreferenceEventArgs localE = (Tls11PreferenceEventArgs) e;
                // Comparing with true turns any value other than true into disabled; the two
                // checks are separate, so each matching argument type updates its own node.
                ChangeTlsStatus(tls11Node, localE.IsTls11Enabled == true);
            }
            if (e is Tls12PreferenceEventArgs)
            {
                Tls12PreferenceEventArgs localE = (Tls12PreferenceEventArgs) e;
                ChangeTlsStatus(tls12Node, localE.IsTls12Enabled == true);
            }
        }
    }
}
