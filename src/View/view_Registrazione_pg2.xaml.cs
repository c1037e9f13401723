/*
 * Collects the birth date into the passed-in Utente as a Unix timestamp, with 0 meaning not set.
 * The constructor restores a stored date into the picker or seeds it from the picker's default.
 * Every selection then writes back, and areInformationValid checks the stored value against the
 * date from Sistema.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using Hangover.Model;
using Hangover.Converter;
using Hangover.Sistema;
using System.Threading.Tasks;
using static Hangover.Pagine.cp_Registrazione;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_Registrazione_pg2 : paginaRegistrazione 
    {
        /// <summary>
        /// Same instance the caller passed in; this page reads Sesso and reads and writes
        /// DataDiNascita.
        /// </summary>
        Utente in_costruzione;

        public view_Registrazione_pg2(Utente input)
        {
            this.in_costruzione = input;
            InitializeComponent();
            this.settaInterfaccia();
            aggiungiInfo(input);
        }

        void aggiungiInfo(Utente input)
        {
            if (input.Sesso == "Maschio")
            {
                quando_lbl.Text = AppResources.lbl_birthday_male;
            }
            else
            {
                quando_lbl.Text = AppResources.lbl_birthday_female;
            }
            // Copying the picker's default back keeps a user who accepts the shown date untouched
            // from failing the 0 check.
            if (input.DataDiNascita != 0)
            {
                picker_data.Date = converter_DateTime.UnixTimeStampToDateTime(input.DataDiNascita);
            }
            else
            {
                input.DataDiNascita = converter_DateTime.DataTimeToUnixTimeStamp(picker_data.Date);
            }
        }

        void dataCambiata(object sender, DateChangedEventArgs e)
        {
            DatePicker picker = (DatePicker)sender;
            this.in_costruzione.DataDiNascita = converter_DateTime.DataTimeToUnixTimeStamp(picker.Date);
        }

        /// <summary>
        /// Caps the picker at the date from getDataAsync once it arrives, so later dates cannot be
        /// picked.
        /// </summary>
        async Task settaInterfaccia()
        {
            long data = await Sistema.Sistema.Instance.getDataAsync();
            picker_data.MaximumDate = converter_DateTime.UnixTimeStampToDateTime(data);
        }

        public override validityWrapper areInformationValid()
        {
            if (this.in_costruzione.DataDiNascita == 0)
            {
                return new validityWrapper() { isValid = false, reason = AppResources.error_birthday_do_not_match };
            }

            // Equal timestamps fail as well, so only dates strictly before the system date pass.
            if (this.in_costruzione.DataDiNascita >= Sistema.Sistema.Instance.getData())
            {
                return new validityWrapper() { isValid = false, reason = "Marty sei tornato dal... futuro?" };
            }
            else
            {
                return new validityWrapper() { isValid = true, reason = "ok!" };
            }
        }

    }
}
