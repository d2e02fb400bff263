/*
 * Wraps a global context for a combo box, where a null context stands for the prompt entry.
 */
using com.ibm.team.scm.ui.gc;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{       
    public class GlobalContextComboData
    {
        private GlobalContext globalContext = null;

        public GlobalContextComboData(GlobalContext globalContext)
        {
            this.globalContext = globalContext;
        }

        public GlobalContext Context
        {
            get { return globalContext; }
        }

        public string DisplayName
        {
            get
            {
                if (globalContext == null)
                {
                    // The null-context entry shows the select prompt instead of a name.
                    return SCMUILibraryResources.OpenOrRemoveRelatedArtifactsLinkedToFileDialog_SelectGC;
                }
                return globalContext.Name;
            }
        }
        
        /// <summary>
        /// Two null-context entries are equal, and a null argument is never equal. Otherwise
        /// equality is delegated to GlobalContext.IsEqual.
        /// </summary>
        public bool IsEqual(GlobalContextComboData gcComoboData)
        {
            if (gcComoboData == null)
                return false;

            if (globalContext == null)
                return gcComoboData.Context == null;

            return globalContext.IsEqual(gcComoboData.globalContext);
        }
    }
}
