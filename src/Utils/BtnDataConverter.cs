/*
 * Xamarin.Forms binding converter that prefixes the bound value with a fixed label and "#", e.g.
 * label "edit" and value 42 give "edit#42". ConvertBack returns its input unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalsaVex.Utils
{
    public class BtnDataConverter : IValueConverter
    {

        string judul = "";

        public BtnDataConverter( string data = "")
        {
            judul = data;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // With an empty or blank label the value passes through untouched.
                if (StaticItems.CekNotEmpty(judul))
                {
                    value = judul +"#"+ value?.ToString();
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
