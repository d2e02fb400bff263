/*
 * Base window for build property editors; GetEditedProperty returns null unless a derived editor
 * overrides it.
 */
using System.Windows;

namespace com.ibm.team.build.ui
{
    public class BuildPropertyEditor : Window
    {
        public BuildPropertyEditor()
        {
        }

        public virtual com.ibm.team.build.client.wrappers.BuildPropertyData GetEditedProperty()
        {
            return null;
        }
    }
}
