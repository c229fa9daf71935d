// Stand-in for the S4EMobile framework (plan operator's own library): converts a base64 image into an ImageSource.
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace S4EMobile.Core.Converters
{
    public class ConvertBase64ParaImagem : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string base64 = value as string;
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }
            byte[] bytes = System.Convert.FromBase64String(base64);
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
