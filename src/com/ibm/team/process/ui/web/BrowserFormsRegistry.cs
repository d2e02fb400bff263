using System;
using System.Collections.Generic;

namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// The browser form type (a WinFormsBrowserForm) that RtcWebuiHost.exe creates for each kind
    /// of web editor, by the editor's context id.
    /// </summary>
    public class BrowserFormsRegistry
    {
        private static readonly object lockInstance = new object();
        private static BrowserFormsRegistry instance;

        private readonly Dictionary<string, Type> browserForms = new Dictionary<string, Type>();

        private BrowserFormsRegistry()
        {
        }

        public static BrowserFormsRegistry DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new BrowserFormsRegistry();
                    }
                }
                return instance;
            }
        }

        [Obsolete]
        public void RegisterBrowserForms(string key, Type browserForm)
        {
            lock (browserForms)
            {
                browserForms[key] = browserForm;
            }
        }

        /// <summary>
        /// The form type for the context id, or null for the default form.
        /// </summary>
        public Type GetBrowserForm(string contextId)
        {
            Type browserForm;
            lock (browserForms)
            {
                if (contextId != null && browserForms.TryGetValue(contextId, out browserForm))
                {
                    return browserForm;
                }
            }
            return null;
        }
    }
}
