/*
 * A contract for two calls: pass a string in and get a string back, and open a URL.
 */
using System;
using System.Windows.Forms;

namespace com.ibm.team.process.webui.winform
{
    public interface IScriptingMediator
    {
        String RichClientEntryPoint(String input);

        void RichClientOpenUrl(String url);
    }
}
