/*
 * Event arguments that carry a callback method name and its argument, both as strings.
 */
using System;

namespace com.ibm.team.scm.ui
{
    public class CallBackArg : EventArgs
    {
        public string callBackMethod;

        public string arg;
    }
}
