/*
 * Supplies embedded scripting mediators, building a new one from the given input, browser control
 * and dispatcher on every call.
 */
using System.Windows.Forms;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.util
{
    public class ScriptingMediatorProvider : IScriptingMediatorProvider
    {
        public EmbeddedScriptingMediator getScriptingMediator(ScriptingMediatorInput input, WebBrowser webBrowser, Dispatcher obj)
        {
            return new EmbeddedScriptingMediator(input, webBrowser, obj);
        }
    }
}
