using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Forms;

using Plugin.Media.Abstractions;

using Rg.Plugins.Popup.Extensions;

using Xamarin.Essentials;

using Hangover.Facebook;
using Hangover.Factory;
using Hangover.Model;
using Hangover.Popup;
using Hangover.Sistema;

namespace Hangover.Pagine{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class cp_Impostazioni : ContentPage{

		Utente user;

		System.Collections.Generic.List<Hangover.Sistema.Sistema.RigaBold> opzioni_account = new System.Collections.Generic.List<Hangover.Sistema.Sistema.RigaBold>();

		public cp_Impostazioni (Utente input)	{

			InitializeComponent();

			user = input;

			mostraImmagineProfilo(user.url_immagine);
			generaListaImpostazioni();

		} //cp_Impostazioni

		void mostraImmagineProfilo(string immagineProfilo){

			profile_pic.Source = immagineProfilo;

		} //mostraImmagineProfilo

		void generaListaImpostazioni(){

			opzioni_account = factory_Impostazioni.Instance.generaImpostazioni(user);

			// Swapping in an empty list first makes the list rebind even when the factory hands
			// back the same list object it returned before.
			lista_opzioni.ItemsSource = new System.Collections.Generic.List<Hangover.Sistema.Sistema.InfoLista>();
			lista_opzioni.ItemsSource = opzioni_account;
			// Each row is given 60 units, plus room for two more. For example, 8 options give
			// (8+2)*60 = 600.
			lista_opzioni.HeightRequest = (opzioni_account.Count+2)*60;

			lista_opzioni.SeparatorColor = Color.Transparent;

		} //generaListaImpostazioni

		async void gestisciSelezioneAsync(object sender, ItemTappedEventArgs e) {

			// This reads the selected item, not the tapped item. It is null when nothing is
			// selected, and then the tap is ignored.
			var selection = (Hangover.Sistema.Sistema.RigaBold)((ListView)sender).SelectedItem;

			if (selection == null)
				return;

			// These ids must match exactly the ids the settings factory gives each row. A row
			// whose id has no case here does nothing when tapped.
			switch (selection.Id) {

				case "Nome":
				case "Città":
				case "Cellulare":

					await Navigation.PushAsync(new cp_Schermata_Modifica(user,selection.Id));

				break;

				case "Password":

					await App.getCorrente().inviaPasswordResetAsync();

				break;

				case "Immagine Profilo":

					await gestisciModificaImmagineProfilo();

				break;

				case "Termini e Condizioni":

					await Navigation.PushPopupAsync(new p_TerminiCondizioni());

				break;

				case "Note Legali":

					await App.mainPage.DisplayAlert("Note Legali", "Esempio Srls Via Esempio 1, PIVA:00000000000", AppResources.lbl_back);

				break;

				case "Invia Segnalazione":

					// The report popup gets a new user whose ID is null, not the current user.
					Utente nuovo = new Utente() {
						ID = null
					};

					await App.mainPage.Navigation.PushPopupAsync(new p_Segnalazione(nuovo));

				break;

				case "Modalità Privacy":

					await gestisciPrivacy(user.Privacy);

				break;

				case "Logout":

					await gestisciLogout();

				break;
			}

		} //gestisciSelezione

		async Task gestisciModificaImmagineProfilo(){

			string[] opzioni = new string[] { AppResources.lbl_gallery, AppResources.lbl_camera};

			// The Facebook choice is offered only while a Facebook session is active. Its label
			// must match the "Facebook" check when the choice is handled.
			if (Hangover.Facebook.Facebook.Instance.isFacebookSessionActive()) {
				opzioni = new string[] { AppResources.lbl_gallery, AppResources.lbl_camera, "Facebook" };
			}

			var dove = await DisplayActionSheet(AppResources.lbl_camera_options, AppResources.lbl_back, null, opzioni);

			await gestisciCambiamentoImmagineProfilo(dove);

			// The photo is reloaded from the current user after every choice, including back, so
			// it picks up a changed Facebook image as well as an uploaded one; the page's copy takes
			// it too, so a later save of a field does not put the old photo back.
			profile_pic.Source = user.url_immagine = App.getCorrente().url_immagine;

		}

		public async Task gestisciCambiamentoImmagineProfilo(string dove){

			//Creiamo la variabile per la risposta della foto
			Plugin.Media.Abstractions.MediaFile file = null;

			// A sheet closed by tapping outside answers null: nothing was chosen.
			if (dove == null)
				return;

			if (dove.Equals(AppResources.lbl_gallery)){

				//Apriamo la galleria
				var risposta_galleria = await Hangover.Sistema.Sistema.Instance.apriGalleriaAsync();

				if (risposta_galleria.isSuccessFull())
					file = risposta_galleria.file;

				else
					await App.mostraErrore(risposta_galleria.message);

			}

			if (dove.Equals(AppResources.lbl_camera)){
				//Apriamo la fotocamera
				var risposta_fotocamera = await Hangover.Sistema.Sistema.Instance.apriFotocameraAsync("profile_pic");

				if (risposta_fotocamera.isSuccessFull())
					file = risposta_fotocamera.file;


				else
					await App.mostraErrore(risposta_fotocamera.message);


			}

			if (dove.Equals("Facebook")){

				await ottieniFotoFacebookUser();

			}

			// Back and Facebook both leave file null and stop here. A failed gallery or camera
			// pick does too, after its error has been shown. Facebook updates the user in its own
			// method.
			if (file == null)
				return;

			//Visualizziamo l'indicatore di caricamento
			await App.mostraIndicatoreCaricamento();


			//Aggiorniamo l'immagine del profilo nel database
			Hangover.PersistanceStorage.PersistanceStorage.uploadObjectWrapper risposta_foto_profilo = await App.getCorrente().aggiornaImmagineProfiloAsync(file);

			await App.dismissLoandingIndicator();

			if (!risposta_foto_profilo.isSuccessFull())
				await App.mostraErrore(risposta_foto_profilo.message);

		}

		async Task ottieniFotoFacebookUser() {

				await App.mostraIndicatoreCaricamento();

				var foto = await Hangover.Facebook.Facebook.Instance.ottieniFotoProfiloUtenteAsync();

				if (!foto.isSuccessFull()) {
					await App.dismissLoandingIndicator();
					await App.mostraErrore(foto.message);
					return;
				}

				App.getCorrente().url_immagine = foto.userImmage;
				await App.getCorrente().aggiornaUtenteAsync(App.getCorrente());

				await App.dismissLoandingIndicator();

			}

		async Task gestisciPrivacy(bool attiva){

			string tasto;

			if (attiva)
				tasto = AppResources.lbl_deactive;

			else
				tasto = AppResources.lbl_active;

			var risposta  = await DisplayAlert(AppResources.lbl_privacy_mode, AppResources.lbl_privacy_description, tasto, AppResources.lbl_back);

			// The privacy flag is flipped to the opposite of its old value only after the user
			// confirms.
			if (risposta){

				await this.Navigation.PushPopupAsync(new p_Loading_indicator());

				//Avviamo l'attessa
				user.Privacy = !attiva;
				PersistanceStorage.PersistanceStorage.uploadObjectWrapper risultato = await App.getCorrente().aggiornaUtenteAsync(user);
				// A failed save puts the old flag back, so the list shows what is stored.
				if (!risultato.isSuccessFull()) {
					user.Privacy = attiva;
					await App.mostraErrore(risultato.message);
				}

				await this.Navigation.PopAllPopupAsync();

				//Ricarichiamo la lista delle impostazioni
				generaListaImpostazioni();


			}



		} //gestisciPrivacy

		async Task gestisciLogout(){

			// Facebook logout runs only when a session exists.
			if (Hangover.Facebook.Facebook.Instance.isFacebookSessionActive()) {
				Hangover.Facebook.Facebook.Instance.eseguiLogout();
			}

			//Mettiamo a null l'utente corrente
			App.setCorrente(null);
			Memoria.Instance.setCredenziali(null, null);

			//Creiamo la pagina di view
			NavigationPage pagina_view = new NavigationPage(new cp_LoginPage()) {
				BarBackgroundColor = Color.White,
				BarTextColor = Color.FromHex("#FF7F00")
			};

			//Mostriamo la pagina di login
			Application.Current.MainPage = App.mainPage = pagina_view;

		} //gestisciLogout

	} //cp_Impostazioni
}//Hangover.Pagine
