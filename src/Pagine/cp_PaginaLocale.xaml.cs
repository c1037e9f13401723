/*
 * Shows one Locale: the constructor stores it, records a visit, starts filling the page and sends
 * a "localeVisitato" event with the user, date and club. popolaInterfaccia binds the page to the
 * Locale, adds a closed notice when it is hidden, builds the favourite button and the map, and
 * shows a provisional option list. It then awaits the node data and, on success, fills the event
 * carousel and swaps in the full option list. The favourite button is rebuilt after each add or
 * remove, so its icon and command follow the user's preferiti, while anonymous users get a button
 * that opens the registration landing page. Tapping an option routes on its Id to navigation or to
 * system and Facebook helpers.
 */
using Hangover.Abstract;
using Hangover.Facebook;
using Hangover.Factory;
using Hangover.Model;
using Hangover.Sistema;
using Hangover.View;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using Color = Xamarin.Forms.Color;

namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_PaginaLocale : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and read by the favourite commands, the option handler and
        /// the analytics event.
        /// </summary>
        public Locale locale;
        public string EVENTNAME = "localeVisitato";
        public cp_PaginaLocale(Locale input)
        {
            InitializeComponent();
            locale = input;
            // Neither the visit call nor popolaInterfaccia is awaited, because a constructor
            // cannot await; the page is returned and the event below is sent while both may still
            // be running.
            input.aggiungiVisitaLocaleAsync(App.getCorrente());
            popolaInterfaccia(input);
            // The club value joins name and ID with a space, e.g. "Name 42".
            PersistanceStorage.PersistanceStorage.Instance.generaEvento(EVENTNAME, new Dictionary<string, string> { { "userID", App.getCorrente().getNotNullableID() }, { "date", Sistema.Sistema.Instance.getData().ToString() }, { "club", locale.Nome + " " +locale.ID} });
        }
        /// <summary>
        /// Picks one of three buttons: a filled icon that removes the favourite, an empty icon that
        /// adds it, or, for anonymous login, an empty icon that opens registration.
        /// </summary>
        public void generaBottonePreferito()
        {
            ToolbarItem item = null;
            Utente current = App.getCorrente();
            if (!App.isLoginAnonimo())
            {
                if (current.preferiti.Contains(locale))
                {
                    item = new ToolbarItem
                    {
                        Icon = "favourite.png",
                        Command = new Command(rimuoviLocalePreferiti)
                    };
                }
                else
                {
                    item = new ToolbarItem
                    {
                        Icon = "not_favourite.png",
                        Command = new Command(aggiungiLocalePreferiti)
                    };
                }
            }
            else
            {
                item = new ToolbarItem
                {
                    Icon = "not_favourite.png",
                    Command = new Command(goToLandingRegistrazione)
                };
            }
            // Clearing first keeps exactly one toolbar item after each rebuild instead of piling
            // up buttons.
            ToolbarItems.Clear();
            ToolbarItems.Add(item);
        }
        async void aggiungiLocalePreferiti()
        {
            // Anonymous users change nothing; for others the button is rebuilt only after the
            // await, so the icon flips once the list change has finished.
            if (App.isLoginAnonimo())
            {
                return;
            }
            await App.getCorrente().aggiungiLocalePreferitiAsync(locale);
            generaBottonePreferito();
        }
        async void rimuoviLocalePreferiti()
        {
            if (App.isLoginAnonimo())
            {
                return;
            }
            await App.getCorrente().rimuoviLocalePreferitiAsync(locale);
            generaBottonePreferito();
        }
        void mostraAvvisoChiuso()
        {
            // Index 0 puts the closed notice above the rest of the page content.
            stack_pagina.Children.Insert(0, new view_Avviso(AppResources.lbl_closed, Color.Gold).mostra());
        }
        public async Task popolaInterfaccia(Locale locale)
        {
            BindingContext = locale;
            if (locale.Nascosto)
            {
                mostraAvvisoChiuso();
            }
            generaBottonePreferito();
            factory_PaginaLocale.Instance.inizializzaMappaLocale(locale, mappa);
            // The provisional list fills the page while node data loads; it is replaced on success
            // and left in place when loading fails.
            refreshListaOpzioni(factory_PaginaLocale.Instance.generaListaOpzioniProvvisoria(locale));
            abstract_Nodo.relationshipWrapper wrapper = await locale.getInformazioniFromNodiAsync();
            if (wrapper.isSuccessFull())
            {
                Locale.wrapperEventoPaginaLocale wrapperEventi = locale.getEventiVisualizzare();
                carouselSubtitle.aggiornaCarousel<Evento>(wrapperEventi.eventi, wrapperEventi.title);
                TapGestureRecognizer recognizer = new TapGestureRecognizer();
                recognizer.Tapped += async (object sender, EventArgs e) =>
                {
                    // The cast yields null when the current item is missing or is not an Evento,
                    // and the tap is then ignored.
                    Evento evento = (sender as CarouselView).CurrentItem as Evento;
                    if (evento != null)
                    {
                        await Navigation.PushAsync(new cp_PaginaEvento(evento));
                    }
                };
                // Each call adds another recognizer, and the constructor calls this method once.
                carouselSubtitle.carousel.GestureRecognizers.Add(recognizer);
                refreshListaOpzioni(factory_PaginaLocale.Instance.generaListaOpzioniLocale(locale));
            }
            else
            {
                await App.mostraErrore(wrapper.message);
            }
        }
        public void refreshListaOpzioni(List<Sistema.Sistema.RigaBold> opzioni)
        {
            // Setting an empty list first makes the ListView reload even when the same list
            // instance is assigned again, since assigning an equal value raises no change.
            lista_opzioni.ItemsSource = new List<Sistema.Sistema.RigaBold>();
            lista_opzioni.ItemsSource = opzioni;
            // Height grows by 50 per row, e.g. 6 options give a height of 300.
            lista_opzioni.HeightRequest = opzioni.Count * 50;
        }
        async void gestisciSelezione(object sender, ItemTappedEventArgs e)
        {
            Sistema.Sistema.RigaBold selected = (Sistema.Sistema.RigaBold)lista_opzioni.SelectedItem;
            if (selected == null)
            {
                return;
            }
            // Ids are matched as literal strings; any Id not listed here does nothing.
            switch (selected.Id)
            {
                case "Eventi":
                    await Navigation.PushAsync(new cp_ListaEventi(locale.eventi, AppResources.lbl_menu_events + locale.Nome) { Title = AppResources.lbl_menu_events + locale.Nome });
                    break;
                case "Posizione":
                    Hangover.Sistema.Sistema.Instance.apriNavigatore(locale);
                    break;
                case "Telefono":
                    Hangover.Sistema.Sistema.Instance.apriTelefono(locale.Telefono);
                    break;
                case "Email":
                    Sistema.Sistema.Instance.apriPosta(locale.EmailLocale);
                    break;
                case "Sito Web":
                    Hangover.Sistema.Sistema.Instance.apriBrowserInternet(locale.SitoWeb);
                    break;
                case "Pagina Facebook":
                    Facebook.Facebook.Instance.apriUrlFacebook(locale.PaginaFacebook);
                    break;
            }
        }
        async void goToLandingRegistrazione()
        {
            cp_AttractModePage landing = new cp_AttractModePage();
            // The landing page is wrapped in its own NavigationPage so it gets a styled bar while
            // shown modally.
            Page page = new NavigationPage(landing)
            {
                BarBackgroundColor = Color.White,
                BarTextColor = Color.FromHex("#FF7F00"),
            };
            await Navigation.PushModalAsync(page);
        }
    }
}
