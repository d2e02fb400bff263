using com.ibm.team.scm.ui.resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace com.ibm.team.scm.ui.jazzproperties
{
    /// <summary>
    /// Provides a type converter to convert enum types to and from a string
    /// representation based on localized resources.
    /// </summary>
    public class GlobalEnumConverter : EnumConverter
    {
        /// <summary>
        /// lookup tables for different cultures
        /// </summary>
        private Dictionary<CultureInfo, Dictionary<string, object>> lookupTables;

        public GlobalEnumConverter(Type type)
            : base(type)
        {
            // One lookup table per culture, filled lazily on first use for that culture.
            lookupTables = new Dictionary<CultureInfo, Dictionary<string, object>>();
        }

        /// <summary>
        /// Retrieves the lookup table for the culture. If the lookup
        /// table doesn't exist, it is created.
        /// </summary>
        /// <param name="culture">culture - if clutrue is null return CultureInfo.CurrentCulture's lookup table</param>
        /// <returns>lookup table for the culture</returns>
        private Dictionary<string, object> GetLookupTable(CultureInfo culture)
        {
            Dictionary<string, object> ht = null;

            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            // The table is built once per culture and never refreshed, so resource changes at run
            // time are not picked up.
            if (!lookupTables.TryGetValue(culture, out ht))
            {
                ht = new Dictionary<string, object>();
                foreach (object value in GetStandardValues())
                {
                    // Uses ConvertTo below, so the keys are the same localized strings the grid
                    // shows.
                    string strValue = this.ConvertToString(null, culture, value);

                    if (strValue != null)
                        ht.Add(strValue, value);
                }
                lookupTables.Add(culture, ht);
            }
            return ht;
        }

        /// <summary>
        /// Retrieves the enum value for a given localized string representation.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            if (value is string)
            {
                Dictionary<string, object> lookupTable = GetLookupTable(culture);
                object result = null; 
                // Unknown text falls back to the base converter, which accepts plain enum names.
                if (!lookupTable.TryGetValue(value as string, out result))
                {
                    // ok, try our converters now
                    result = base.ConvertFrom(context, culture, value);
                }

                return result;
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }

        /// <summary>
        /// Retrieves the localized string representation of an enum value.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            if (value != null && destinationType == typeof(string))
            {
                Type type = value.GetType();
                //The format of the keys for each enum is: EnumName_EnumValue
                string key = String.Format("{0}_{1}", type.Name, value.ToString());
                string text = SCMUILibraryResources.ResourceManager.GetString(key, culture);
                return text ?? key;
            }
            return base.ConvertTo(context, culture, value,
                destinationType);
        }
    }
}
