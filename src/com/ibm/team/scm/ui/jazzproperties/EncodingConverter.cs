/*
 * Makes a string property in a property grid offer every encoding name returned by
 * Encoding.GetEncodings. The list is marked exclusive, so the grid shows a fixed drop-down instead
 * of free text entry.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace com.ibm.team.scm.ui.jazzproperties
{
    //Offers the names of all encodings known to the system as the only valid values
    public class EncodingConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is rebuilt on every call and uses each encoding's Name, for example
            // "utf-8".
            List<string> encodingNames = System.Text.Encoding.GetEncodings().Select(encoding => encoding.Name).ToList();
            return new StandardValuesCollection(encodingNames);
        }
    }
}
