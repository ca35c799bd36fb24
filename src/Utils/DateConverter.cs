using System;
using System.Globalization;
using Xamarin.Forms;

namespace TalsaVex.Utils
{
    /// <summary>
    /// Shows a date-time cell as "dd-MM-yyyy HH:mm", the app's format; other text, and every value
    /// of a phone column, passes through unchanged.
    /// </summary>
    public class DateConverter : IValueConverter
    {
        bool isPhone = false;

        static readonly string[] formatTanggal = {
            "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
            "yyyy-MM-dd HH:mm:ss.FFFFFFF"
        };

        public DateConverter(bool isPhone = false)
        {
            this.isPhone = isPhone;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!isPhone)
                {
                    if (value is DateTime tanggal)
                    {
                        return tanggal.ToString("dd-MM-yyyy HH:mm");
                    }
                    if (value is string teks && DateTime.TryParseExact(teks.Trim(), formatTanggal, CultureInfo.InvariantCulture, DateTimeStyles.None, out tanggal))
                    {
                        return tanggal.ToString("dd-MM-yyyy HH:mm");
                    }
                }
            }
            catch { }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
