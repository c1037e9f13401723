/*
 * Shows a popup where the current user writes a report, either about a specific user or a general
 * one, and uploads it as a Segnalazione record. The constructors build one record carrying the
 * reporter's ID and email, and the form's text handlers copy each edit into it. On submit,
 * validation checks both form fields; if it passes, the record's dictionary form is uploaded under
 * its own path, the user sees an error or a thank-you alert, an analytics event is raised, and
 * every popup is dismissed.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Popup
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class p_Segnalazione : Rg.Plugins.Popup.Pages.PopupPage
    {
        /*
         Class and variables
         */
        #region class and variables


        public class Segnalazione : Abstract.abstract_Nodo
        {
            public string segnalante { get; set; } //utente che sta segnalando l'altro utente (Id dell'utente)
            public string segnalato { get; set; } // utente segnalato/bloccato (Id dell'utente)
            public string motivo { get; set; }
            public string descrizione { get; set; }
            /// <summary>
            /// Read-only constant, so every uploaded report carries the same value, and it cannot
            /// be set by callers.
            /// </summary>
            public string appVersion { get { return "Hangover mobile"; } }
            public long data { get; set; } //timestamp ms
            public string email { get; set; }

            public Segnalazione()
            {
                // Runs before the object initializers in the page constructors assign their
                // properties, so generaId and the timestamp are in place whichever constructor is
                // used.
                generaId();
                data = Sistema.Sistema.Instance.getData();
            }

            public override string getSerializedVersion()
            {
                // Serializes the same dictionary that is uploaded, so the JSON keys match the
                // stored keys exactly.
                return Newtonsoft.Json.JsonConvert.SerializeObject(getUploadableVersion());
            }

            public override Dictionary<string, object> getUploadableVersion()
            {
                // Unset properties are still included as entries with null values; for a general
                // report, segnalato stays null.
                return new Dictionary<string, object>
                {
                    {"segnalante",segnalante },
                    {"segnalato",segnalato },
                    {"motivo",motivo },
                    {"descrizione",descrizione },
                    {"appVersion",appVersion },
                    {"data",data },
                    {"email",email },
                };
            }

            public async Task<bool> caricaSegnalazioneAsync()
            {
                // Success is judged only by whether the storage call returns a non-null result;
                // the returned object itself is discarded.
                return await PersistanceStorage.PersistanceStorage.Instance.caricaOggettoAsync(getPath(), getUploadableVersion()) != null;
            }

            public override string getPath()
            {
                // Each report goes to its own child of "Segnalazioni", keyed by the record's ID.
                return "Segnalazioni/" + ID;
            }
        }

        /// <summary>
        /// The single record for this popup, mutated by the text handlers, so an upload sends
        /// whatever the fields held at submit time.
        /// </summary>
        Segnalazione segnalazione;

        public string EVENTNAME = "nuovaSegnalazione";
        #endregion

        /*
         Costruttori
         */
        #region costruttori
        public p_Segnalazione(string testo)
        {
            // The given text becomes both the record's description and the editor's initial
            // content; segnalato is not set, so it is a general report.
            segnalazione = new Segnalazione
            {
                segnalante = App.getCorrente().ID,
                descrizione = testo,
                email = App.getCorrente().getEmail
            };
            InitializeComponent();
            // Must follow InitializeComponent, because the Descrizione control is created there.
            Descrizione.Text = segnalazione.descrizione;

        }


        /// <summary>
        /// A null user yields a general report with an empty description and no motivo or
        /// segnalato.
        /// </summary>
        public p_Segnalazione(Model.Utente _user_da_segnalare)
        {
            segnalazione = new Segnalazione
            {
                segnalante = App.getCorrente().ID,
                descrizione = "",
                email = App.getCorrente().getEmail
            };

            //server se il primo valore è null, vuol dire che sono una segnalazione generica
            if (_user_da_segnalare != null)
            {
                segnalazione.motivo = "Vorrei segnalare l'utente " + _user_da_segnalare.getNomeCompleto;
                segnalazione.segnalato = _user_da_segnalare.ID;
            }

            InitializeComponent();

        }

        #endregion
        /*
         * Eventi sui campi del form
         */
        #region campi form
        private void Motivo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The cast requires the handler to be attached to an Entry; any other sender throws
            // InvalidCastException.
            Entry text = (Entry)sender;
            segnalazione.motivo = text.Text;
        }

        private void Descrizione_TextChanged(object sender, TextChangedEventArgs e)
        {
            Editor text = (Editor)sender;
            segnalazione.descrizione = text.Text;
        }

        #endregion
        /*
         * Eventi per l'invio e la chiusura della segnalazione
         */
        #region eventi su segnalazioni

        private async void gestisciInvioSegnalazione(System.Object sender, System.EventArgs e)
        {
            // When validation fails, its error messages are the only effect: no loading indicator,
            // upload, event or dismissal.
            if (await isPossibileInviareSegnalazione())
            {

                await App.mostraIndicatoreCaricamento();

                // Either outcome still falls through to the analytics event and the dismissal of
                // all popups.
                if(!await segnalazione.caricaSegnalazioneAsync())
                    await App.mostraErrore(AppResources.lbl_error_description);
                else
                    await Application.Current.MainPage.DisplayAlert(AppResources.lbl_thank_you, AppResources.lbl_thank_you_description, "Ok");

                //CustomAnalytics
                Hangover.PersistanceStorage.PersistanceStorage.Instance.generaEvento(EVENTNAME, new System.Collections.Generic.Dictionary<string, string> {
                                        { "userID", App.getCorrente().ID } ,
                                        { "date", Sistema.Sistema.Instance.getData().ToString() },
                                        {"segnalazione", segnalazione.descrizione +" "+ segnalazione.motivo+ " "+ segnalazione.ID } }
                                        );

                //Applica chiusura
                await App.dismissAllPopup();
            }
        }



        async Task<bool> isPossibileInviareSegnalazione()
        {
            // Both checks always run, so with both fields empty, two errors are shown in turn,
            // first for the reason and then for the description.
            bool res = true;
            if (string.IsNullOrEmpty(Motivo.Text))
            {
                await App.mostraErrore(AppResources.error_report_no_reason);
                res = false;
            }
            // Reads the control's text rather than the record; IsNullOrEmpty lets whitespace-only
            // input pass.
            if (string.IsNullOrEmpty(Descrizione.Text))
            {
                await App.mostraErrore(AppResources.error_report_no_description);
                res = false;
            }

            return res;
        }

        async void gestisciChiusura(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Any exception while popping is swallowed, so tapping close never surfaces an
                // error to the user.
                await this.Navigation.PopAllPopupAsync();
            }
            catch (Exception)
            {
            }


        }
        #endregion
    }
}
