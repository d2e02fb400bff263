/*
 * Reports one SCM preference change as a preference type paired with a boolean value. Both are
 * fixed after construction.
 */
using System;

using com.ibm.team.repository.common;


namespace com.ibm.team.scm.common.preferences
{
    public class ScmPreferencesEventArgs : EventArgs
    {
        public ScmPreferenceType PreferenceType { get; private set; }
        public bool Value { get; private set; }
        public ScmPreferencesEventArgs(ScmPreferenceType preferenceType, bool value)
        {
            PreferenceType = preferenceType;
            Value = value;
        }
    }
}
