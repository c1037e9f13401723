using System;
using System.Globalization;
using Xamarin.Forms;

namespace Hangover.Converter
{
    /// <summary>
    /// Gives the ticket background image for a ticket Tipo, with the same grouping as
    /// Biglietto.getDescrizioneTipo.
    /// </summary>
    public class converter_Biglietto : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as string)
            {
                case "Prevendita": return "biglietto_prevendita.png";
                case "Speciale":
                case "SpecialePrenotato": return "biglietto_speciale.png";
                default: return "biglietto_lista.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
