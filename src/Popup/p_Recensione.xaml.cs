using System;

using Rg.Plugins.Popup.Pages;

using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using Hangover.View;
using Hangover.Model;
using Hangover.Sistema;
using Xamarin.Forms;
using Hangover.PersistanceStorage;
using System.Collections.Generic;

namespace Hangover.Popup
{
    /// <summary>
    /// Presenta un popup per l'inserimento di una recensione
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_Recensione : PopupPage {

        Recensione recensione;
        public event EventHandler reviewCreated;
        string EVENTNAME = "recensioneCreata";

      /// <summary>
      /// Metodo costruttore
      /// </summary>
      /// <param name="evento">l'evento a cui è associata la recensione</param>
        public p_Recensione(Evento evento)
        {	
			InitializeComponent ();
            recensione = new Recensione(App.getCorrente(), evento);
		}

		private async void gestisciChiusura(object sender, EventArgs e)
		{
            await Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Gestornne l'invio della recensione al cliccare del pulsante send
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private async void gestisciInvioRecensione(object sender, EventArgs e){

            recensione.voto = view_stelle.getNumeroStelle();

            if(!recensione.isRecensioneValida()){
                await App.mostraErrore(AppResources.review_empty_error);
                return;
            }
            await App.mostraIndicatoreCaricamento();
            if((await recensione.uploadAsync()).isSuccessFull())
                PersistanceStorage.PersistanceStorage.Instance.generaEvento(EVENTNAME, new Dictionary<string, string>() {
                    {"userID", App.getCorrente().ID},
                    {"date", Sistema.Sistema.Instance.getData().ToString()},
                    {"voto", recensione.voto.ToString()},
                    {"evento", recensione.evento.NomeEvento+" "+recensione.evento.ID}
                });
            else{
                // uploadAsync has shown the error; the popup stays open to send the review again.
                await App.dismissLoandingIndicator();
                return;
            }
            reviewCreated(this, new EventArgs());
            await App.dismissAllPopup();

        }

        private void gestisciCambiamentoTesto(object sender, TextChangedEventArgs e){

            switch(sender.GetType().Name){

                case "Entry":
                    recensione.titolo = (sender as Entry).Text;
                    break;
                case "Editor":
                    recensione.descrizione = (sender as Editor).Text;
                    break;
            }
        }

    }
}
