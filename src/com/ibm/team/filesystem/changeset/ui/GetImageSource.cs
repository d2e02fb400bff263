/*
 * WPF value converter that returns each value unchanged, shared through the static Instance;
 * converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace com.ibm.team.filesystem.changeset.ui
{
    public class GetImageSource : IValueConverter
    {
        public static GetImageSource Instance = new GetImageSource();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
