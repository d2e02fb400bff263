/*
 * Gives an edit folder name stamped, to the second, with the local time at which the type is
 * initialized.
 */
using System;

namespace com.ibm.team.foundation.core.editor
{
    public class EditorConstants
    {
        public static String EditFolder = String.Format(".jazz-edit-{0}", DateTime.Now.ToString("yyyyMMdd-HHmmss")); //$NON-NLS-0$ //$NON-NLS-1$
    }
}
