/*
 * Turns a tree item into display text for a binding. It returns the item name when the handle is
 * not a Component, the component name when there is no initial Baseline, and otherwise the
 * component name with the baseline's id and name. Converting back is not supported.
 */
using System;
using System.Windows.Data;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.dialogs
{
    public class ComponentToStringConverter : IValueConverter
    {
        private const string COMPONENT_BASELINE_FORMAT = "{0} ({1}: {2})";
        public Object Convert(Object value, Type targetType,
           Object parameter, System.Globalization.CultureInfo culture)
        {
            TreeItem ti = value as TreeItem;
            if (ti == null || targetType != typeof(string))
            {
                return null;
            }
            Component c = ti.Handle as Component;
            if (c == null)
            {
                return ti.Name;
            }
            Baseline b = c.InitialBaseline as Baseline;
            if (b == null)
            {
                return c.Name;
            }
            // For example, a component "Core" whose baseline has id 3 and name "Initial" gives
            // "Core (3: Initial)".
            return String.Format(COMPONENT_BASELINE_FORMAT, c.Name, b.Id, b.Name);
        }

        public Object ConvertBack(Object value, Type targetType,
           Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
