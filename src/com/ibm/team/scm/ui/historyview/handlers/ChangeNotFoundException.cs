/*
 * An exception with no message or data; only its type is informative.
 */
using System;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    internal class ChangeNotFoundException : Exception
    {
        public ChangeNotFoundException()
        {
        }
    }
}
