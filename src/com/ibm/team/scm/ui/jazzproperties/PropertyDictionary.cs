using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.jazzproperties
{
    //This class wraps a dictionary so that it can parse the dictionary keys/values into the PropertyGrid
    public class PropertyDictionary : Dictionary<string, string>
    {

        /// <summary>
        /// Shown as the collapsed row text in the property grid instead of the dictionary type
        /// name.
        /// </summary>
        public override string ToString()
        {
            return SCMUILibraryResources.PROPERTIES_COLLECTION;
        }
    }
}
