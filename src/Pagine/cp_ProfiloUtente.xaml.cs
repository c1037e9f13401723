using Hangover.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using FFImageLoading.Forms;
using Hangover.Comparatori;
using Hangover.Abstract;
using Hangover.Model;
using Hangover.PersistanceStorage;
using Hangover.Sistema;
using System.Linq;
using Xamarin.Essentials;
using Plugin.Media.Abstractions;
using Hangover.Interface;
using Hangover.Facebook;
using Rg.Plugins.Popup.Extensions;

namespace Hangover.Pagine
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class cp_ProfiloUtente : abstract_menuPage, ICaptureUser
	{
		/// <summary>
		/// This is the radius passed to getEventiFromRaggioAsync for the hot events. It is static,
		/// so every instance of the page uses the same value.
		/// </summary>
		private static double DISTANZA_HOT = 30;
		/// <summary>
		/// These lists are static, so they are shared by all instances of the page and outlive each
		/// one. The carousel shows whichever list was assigned last.
		/// </summary>
		public static List<Evento> eventiLocaliPreferiti = new List<Evento>();
		public static List<Evento> eventiHot = new List<Evento>();
		public static List<Evento> eventiAmici = new List<Evento>();

        public cp_ProfiloUtente()
        {
            InitializeComponent();

            BindingContext = App.getCorrente();

            // aggiunta bottone impostazioni nella nav bar
            ToolbarItems.Add(new ToolbarItem()
            {
                Icon = "Impostazioni_navbar.png",
                Command = new Command(mostraImpostazioni)
            });

            // non inizializzo le gesture se sono in login anonimo
            if (App.isLoginAnonimo())
                return;

            // In anonymous login there is no position handler, no review handler and no gestures,
            // because the constructor returns before this point.
            App.getCorrente().positionChanged += userPositionChanged;
            livello_utente.creazioneRecensione += gestisciCreazioneRecensione;
            inizializzaGesture();
        }

        /// <summary>
        /// init component per platform specifica
        /// </summary> 
        public override void onPageAppearing()
        {
            // The navigation bar is set here and again in OnAppearing, so it is shown whichever
            // hook runs.
            NavigationPage.SetHasNavigationBar(this, true);

            // se è in login anonimo non fa niente
            if (goRegistrazione())
                return;

            aggiornaInformazioni();

            // su android si aggiorna manualmente
            if (App.isAndroidPlatform())
                refreshPreferiti();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            NavigationPage.SetHasNavigationBar(this, true);

            // se è in login anonimo non fa niente
            if (goRegistrazione())
                return;

            aggiornaInformazioni();
            refreshPreferiti();
        }

        /// <summary>
        /// apre una pagina per le impostazioni
        /// </summary>
        private async void mostraImpostazioni()
        {
            // COME DA REQUISITO
            // ogni previous page dovrebbe vedersi anche i dati cambiare dopo una modifica in impostazioni però ho deciso che non è necessario
            Model.Utente u = new Model.Utente();
            // The settings page gets a copy, so edits there do not reach the current user unless
            // that page saves them.
            u.copia(App.getCorrente());
            await Navigation.PushAsync(new cp_Impostazioni(u));
        }

        #region refresh

        /// <summary>
        /// Imposta i giusti eventi nella carousel eventi. Viene chiamata sicuramente quando si modifica la posizione dell'utente.
        /// </summary>
        public async Task refreshHot()
        {
            // This replaces the whole list and then redraws the segment currently selected. A
            // position change while the favourites segment is showing updates the data without
            // changing the view.
            eventiHot = await generaEventiHot(App.getCorrente().posizione);
            mostraEventiCarousel(SegmentControl.SelectedSegment);
        }

        public async Task refreshPreferiti()
        {
            // The same pattern as refreshHot, but fed from the user's favourite venues.
            eventiLocaliPreferiti = await generaEventiFromPreferiti(App.getCorrente().preferiti);
            mostraEventiCarousel(SegmentControl.SelectedSegment);
        }

        #endregion

        #region static methods

        public static async Task<List<Evento>> generaEventiFromPreferiti(List<Locale> locali_preferiti)
        {
            // The reference time comes from Sistema rather than the device clock. Events that
            // count as finished at that time are dropped.
            long oggi = await Sistema.Sistema.Instance.getDataAsync();

            List<string> id_eventi_locali = new List<string>();
            // This collects the event ids of every favourite venue. With no favourites, the
            // request is made with an empty id list.
            foreach (Locale l in locali_preferiti)
                id_eventi_locali.AddRange(l.k_eventi);

            PersistanceStorage.PersistanceStorage.eventiWrapper wrapper = await PersistanceStorage.PersistanceStorage.Instance.getEventiFromIdAsync(id_eventi_locali);
            if (wrapper.isSuccessFull())
            {
                // filtro in base alla scadenza
                List<Evento> lista = wrapper.getEventi().Where(evento => !evento.isFinito(oggi)).ToList();
                // This uses Evento's own ordering. Hot events below use the participant comparer
                // instead.
                lista.Sort();

                return lista;
            }
            else
            {
                await App.mostraErrore(wrapper.message);
                // On failure the error is shown and an empty list is returned, so the carousel
                // empties rather than keeping stale events.
                return new List<Evento>();
            }           
        }

        public static async Task<List<Evento>> generaEventiHot(Xamarin.Essentials.Location posizione)
        {
            PersistanceStorage.PersistanceStorage.eventiWrapper wrapper = await PersistanceStorage.PersistanceStorage.Instance.getEventiFromRaggioAsync(posizione, DISTANZA_HOT);

            List<Evento> lista = new List<Evento>();
            if (wrapper.isSuccessFull())
            {
                lista = wrapper.getEventi();
                // Hot events are ordered by number of participants and are not filtered by expiry,
                // unlike the favourites and friends lists.
                lista.Sort(new comparatore_EventiPerPartecipanti());
            }
            else
                await App.mostraErrore(wrapper.message);

            return lista;
        }

        public static async Task<List<Evento>> generaEventiAmici(Hangover.Model.Utente user)
        {
            long oggi = await Sistema.Sistema.Instance.getDataAsync();

            PersistanceStorage.PersistanceStorage.eventiWrapper wrapper = await PersistanceStorage.PersistanceStorage.Instance.getEventiAmiciUtenteAsync(user.ID);

            List<Evento> lista = new List<Evento>();
            if (wrapper.isSuccessFull())
            {
                // filtro in base alla scadenza
                lista = wrapper.getEventi().Where(evento => !evento.isFinito(oggi)).ToList();
                // This has the same expiry filter and default ordering as the favourites.
                lista.Sort();
            }                
            else
                await App.mostraErrore(wrapper.message);

            return lista;
        }
        #endregion

        #region gestione layout

        /// <summary>
        /// Aggiorna la pagina con informazioni quali Nome completo, preferiti, recensioni e immagine profilo
        /// </summary>
        private void aggiornaInformazioni()
        {
            lbl_nomeCompleto.Text = App.getCorrente().getNomeCompleto;
            lbl_preferiti.Text = App.getCorrente().getCounterPreferiti;
            lbl_recensioni.Text = App.getCorrente().getCounterRecensioni;
            lbl_nomeCompleto.Text = App.getCorrente().getNomeCompleto;
            // Cover and profile picture share one source, so they always change together.
            img_copertina.Source = img_profilo.Source = App.getCorrente().getImmagine;

            // This lets the level view reread the user's data.
            livello_utente.aggiorna();
        }

        /// <summary>
        /// Chiamato quando la posizione dell'utente cambia per evitare di aggiornare stato Eventi Hot quando non necessario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void userPositionChanged(object sender, EventArgs e)
        {
            // The position event may be raised off the UI thread. Marshalling to the main thread
            // keeps the carousel update on the thread that owns the views.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await refreshHot();
            });
        }

        /// <summary>
        /// Apre la pagina di creazione recensione quando si clicca il bottone.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void gestisciCreazioneRecensione(object sender, EventArgs e)
        {
            // The list opens in the past-events scope, fed with the events the user can still
            // review.
            await Navigation.PushAsync(new cp_ListaEventi(App.getCorrente().getEventiDaRecensire(), AppResources.lbl_events_to_review, cp_ListaEventi.scopePagine.passati));
        }

        /// <summary>
        /// Apre pagina delle recensioni quando si clicca sul numero di recensioni,
        /// mostra pagina dei preferiti quando si clicca sul numero di preferiti
        /// imposta gesture a img_profilo per permettere di cambiare l'immagine
        /// </summary>
        private void inizializzaGesture()
        {
            TapGestureRecognizer recognizerRecensioni = new TapGestureRecognizer();
            // Each tap reads the current user at tap time, so the list reflects data changed since
            // the page was built.
            recognizerRecensioni.Tapped += (s, e) => { Navigation.PushAsync(new cp_ListaRecensioni(App.getCorrente().getRecensioni(), AppResources.lbl_your_review)); };
            lbl_recensioni.GestureRecognizers.Add(recognizerRecensioni);

            TapGestureRecognizer recognizerPreferiti = new TapGestureRecognizer();
            recognizerPreferiti.Tapped += (s, e) => { Navigation.PushAsync(new cp_ListaLocali(App.getCorrente().getPreferiti(), AppResources.lbl_your_favourites)); };
            lbl_preferiti.GestureRecognizers.Add(recognizerPreferiti);

            TapGestureRecognizer recognizerFoto = new TapGestureRecognizer();
            // The tap handler awaits the whole photo flow, from the action sheet through the
            // upload.
            recognizerFoto.Tapped += async (s, e) => { await operazioniFotoProfilo(); };
            img_profilo.GestureRecognizers.Add(recognizerFoto);
        }

        private void segmented_cambiato(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            // NewValue is the index of the chosen segment.
            mostraEventiCarousel(e.NewValue);
        }

        /// <summary>
        /// in base a quello selezionato dal segmented, mostra la giusta lista di eventi nella carousel
        /// e rende cliccabili gli eventi
        /// </summary>
        /// <param name="indice">indica quale segmento è stato selezionato</param>
        private void mostraEventiCarousel(int indice)
        {
            switch(indice)
            {
                // Cases 0 and 1 follow the order of the SegmentedControlOption children in the
                // XAML: favourite events first, then hot events. Reordering the segments needs the
                // same change here.
                case 0:
                    loading_carousel.aggiornaCarousel<Evento>(eventiLocaliPreferiti);
                    break;
                case 1:
                    loading_carousel.aggiornaCarousel<Evento>(eventiHot);
                    break;
                case 2:
                    loading_carousel.aggiornaCarousel<Evento>(eventiAmici);
                    break;
            }

            // The carousel is read after aggiornaCarousel, so the check covers a carousel that has
            // not been created.
            if(loading_carousel.carousel != null)
            {
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += async (sender, e) =>
                {
                    // The sender is the CarouselView the recognizer is attached to, so CurrentItem
                    // is the event shown when tapped. A null item, as with an empty list, opens
                    // nothing.
                    Evento selezionato = (sender as CarouselView).CurrentItem as Evento;

                    if(selezionato != null)
                        await Navigation.PushAsync(new cp_PaginaEvento(selezionato));
                };
                loading_carousel.carousel.GestureRecognizers.Add(tap);
            }
        }

        #endregion

        #region lambda delegates

        /// <summary>
        /// Gestisce l'apertura dialog per cambiare immagine profilo e gallery/camera/facebook
        /// </summary>
        private async Task operazioniFotoProfilo()
        {
            string[] opzioni = new string[]
            {
                    AppResources.lbl_gallery,
                    AppResources.lbl_camera
            };

            // se è attiva una sessione facebook allora gli mostro anche questa opzione
            // altrimenti non mi sembrava il caso di complicargli ulteriormente la vita
            if (Hangover.Facebook.Facebook.Instance.isFacebookSessionActive())
                opzioni = new string[]
                {
                    AppResources.lbl_gallery,
                    AppResources.lbl_camera,
                    "Facebook"
                };

            // The returned string is compared against these same labels in
            // gestisciCambiamentoImmagineProfilo, so the options and the checks must use the same
            // texts.
            string dove = await DisplayActionSheet(AppResources.lbl_camera_options, AppResources.lbl_back, null, opzioni);
            await gestisciCambiamentoImmagineProfilo(dove);

            // This runs after every choice, including a cancel, so both images always show the
            // current user's picture once the sheet closes.
            img_copertina.Source = img_profilo.Source = App.getCorrente().getImmagine;
        }

        /// <summary>
        /// Metodo pubblico per permettere test.
        /// </summary>
        /// <param name="dove">stringa con il nome della piattaforma da dove proviene la foto [gallery, camera, facebook]</param>
        /// <returns></returns>
        public async Task gestisciCambiamentoImmagineProfilo(string dove)
        {
            // se cambia qualcosa non è andato tutto a buon fine e di conseguenza
            // non c'e' nessuna immagine profilo aggiornata da analizzare
            MediaFile immagine = null;

            // A sheet closed by tapping outside answers null: nothing was chosen.
            if (dove == null)
                return;

            // quando lo user ha selezionato "galleria"
            if (dove.Equals(AppResources.lbl_gallery))
            {
                Sistema.Sistema.cameraWrapper resultCheckPermesso = await Sistema.Sistema.Instance.apriGalleriaAsync();
                if (resultCheckPermesso.isSuccessFull())
                    immagine = resultCheckPermesso.file;
                else
                    await App.mostraErrore(resultCheckPermesso.message);
            }

            // lo user ha selezionato "camera"
            if (dove.Equals(AppResources.lbl_camera))
            {
                // "profile_pic" is passed to the camera call as shown.
                Sistema.Sistema.cameraWrapper resultCheckPermesso = await Sistema.Sistema.Instance.apriFotocameraAsync("profile_pic");
                if (resultCheckPermesso.isSuccessFull())
                    immagine = resultCheckPermesso.file;
                else
                    await App.mostraErrore(resultCheckPermesso.message);
            }

            //lo user ha selezionato Facebook
            if (dove.Equals("Facebook"))
            {
                // immagine sarà null alla fine di questa task
                await ottieniFotoFacebookUser();
            }

            // l'utente ha annullato l'operazione
            if (immagine == null)
                return;

            // Only reached when gallery or camera produced a file.
            await App.mostraIndicatoreCaricamento();

            // immagine.Path può essere uguale a null
            PersistanceStorage.PersistanceStorage.uploadObjectWrapper resultUpload = await App.getCorrente().aggiornaImmagineProfiloAsync(immagine);
            // The indicator is dismissed whether or not the upload succeeded, and before the error
            // is shown, so the error is not hidden behind it.
            await App.dismissLoandingIndicator();
            if (!resultUpload.isSuccessFull())
                await App.mostraErrore(resultUpload.message);
        }

        /// <summary>
        /// ottengo foto profilo facebook, mando un messaggio di errore perchè?
        /// 1. facebook sessione non e' attiva
        /// 2. http request fallita
        /// 3. salvataggio fallito
        /// </summary>
        /// <returns></returns>
        private async Task ottieniFotoFacebookUser()
        {
            await App.mostraIndicatoreCaricamento();
            Hangover.Facebook.Facebook.immageWrapper wrapper = await Hangover.Facebook.Facebook.Instance.ottieniFotoProfiloUtenteAsync();
            if (!wrapper.isSuccessFull())
            {
                // The indicator is dismissed before the error is shown, so the error is not hidden
                // behind it.
                await App.dismissLoandingIndicator();
                await App.mostraErrore(wrapper.message);
                return;
            }

            App.getCorrente().url_immagine = wrapper.userImmage;
            await App.getCorrente().aggiornaUtenteAsync(App.getCorrente());

            await App.dismissLoandingIndicator();
        }


        #endregion

        /// <summary>
        /// Pagina analizzata: Profilo_Utente
        /// 
        /// In anonimous mode naviga al login/registrazione quando si accede a questa pagina
        /// </summary>
        /// <returns></returns>
        public bool goRegistrazione()
        {
            // In anonymous mode this opens the attract page modally and returns true, so callers
            // skip refreshing data for a user who does not exist. The push is not awaited.
            if (App.isLoginAnonimo())
            {
                Navigation.PushModalAsync(new NavigationPage(new cp_AttractModePage())
                {
                    BarBackgroundColor = Color.White,
                    BarTextColor = Color.FromHex("#FF7F00")
                });
                return true;
            }

            return false;
        }
	}
}
