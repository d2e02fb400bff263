/*
 * Turns a string path into a WPF image source by looking it up in SCMImageCollection. Any other
 * value, including null, converts to null, and converting back is not supported.
 */
using com.ibm.team.scm.ui.itemssources.filebrowser;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace com.ibm.team.scm.ui.usercontrols.filebrowser
{
    [ValueConversion(typeof(RepositoryItemViewModel), typeof(ImageSource))]
    class Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type test also rejects null, so the explicit null check does not change the
            // outcome.
            if (value != null && value is String)
            {
                String path = value as String;
                return SCMImageCollection.GetImageSource(path);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
