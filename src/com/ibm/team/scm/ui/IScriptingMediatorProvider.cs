/*
 * Builds an EmbeddedScriptingMediator from an input, a WinForms WebBrowser and a WPF Dispatcher.
 */
using System.Windows.Forms;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui
{
    public interface IScriptingMediatorProvider
    {
        EmbeddedScriptingMediator getScriptingMediator(ScriptingMediatorInput input, WebBrowser webBrowser, Dispatcher obj);
    }
}
