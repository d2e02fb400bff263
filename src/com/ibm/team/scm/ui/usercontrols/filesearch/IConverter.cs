/*
 * Converts a string icon name into an image via SCMImageCollection.GetImageSource and returns null
 * for null or non-string values; the conversion is one-way.
 */
using com.ibm.team.scm.ui.searchdata;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace com.ibm.team.scm.ui.usercontrols.filesearch
{
    [ValueConversion(typeof(FileViewObject), typeof(ImageSource))]
    class IConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Only string values are looked up, so any other bound object yields null and no image
            // is shown.
            if (value != null && (value is string))
            {
                
                string iconName = value as string;
                return SCMImageCollection.GetImageSource(iconName);
                
            }
            return null;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Converting an image back to a value is not supported, so bindings using this
            // converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
