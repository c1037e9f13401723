/*
 * Shows one event: the constructor binds the given event, logs a visit record to persistent
 * storage, registers the visit and starts an async load that fetches the current date and the
 * event details and then fills stackInformazioni. That stack is edited by position: index 1 is
 * replaced by a price view, index 2 receives the venue view, and the last child is the view of the
 * selected segment (info, position or reviews), swapped by pulisciSchermata and
 * gestisciCambiamentoSegmented. A purchase button is added only for some event types and disabled
 * once the event has ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_PaginaEvento : ContentPage, Hangover.Interface.ICaptureUser
    {
        
        #region attributi
        /// <summary>
        /// Event shown by the page; also used as BindingContext, so XAML bindings read its
        /// properties.
        /// </summary>
        private Hangover.Model.Evento _evento;
        /// <summary>
        /// Timestamp from Sistema, set at load and again before the button is built; isFinito
        /// compares the event against it.
        /// </summary>
        public long today;
        /// <summary>
        /// Stays null unless the event type matches in mostraBottoneAcquistoAsync, which the
        /// disable check relies on.
        /// </summary>
        public Hangover.View.view_bottoneEvento bottoneAcquisto;
        #endregion

        #region get
        public Hangover.Model.Evento getEvento()
        {
            return _evento;
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Runs on every appearance, so the tab bar is shown again when coming back from a page
            // that hid it.
            App.menu.mostraTabBar();
            
        }

        /// <summary>
        /// Name under which the visit record is stored.
        /// </summary>
        public String EVENTNAME = "eventoVisitato";

        public cp_PaginaEvento(Hangover.Model.Evento evento)
        {
            InitializeComponent();

            //inizializza il titolo
            this.Title = evento.NomeEvento;

            //inizializza il Binding e le informazioni generali dell'evento
            this.BindingContext = _evento = evento;

            // Record fields: user id, current date, and event name and ID joined by a space, e.g.
            // "Party 42".
            Hangover.PersistanceStorage.PersistanceStorage.Instance.generaEvento(this.EVENTNAME,
                new Dictionary<string, string>
                    {
                    {"userID", App.getCorrente().getNotNullableID() },
                    {"date", Sistema.Sistema.Instance.getData().ToString() },
                    {"event", evento.NomeEvento + " " + evento.ID }
                    }
                );

            // Not awaited, so the page goes on building while the visit is registered.
            evento.aggiungiVisitaEventoAsync(App.getCorrente());

            // Constructors cannot await; failures in the load are handled inside that method
            // rather than here.
            ottieniInformazioniEventoAsync();
        }


        /// <summary>
        /// Order matters: details must be fetched before the venue view and prices are built, and
        /// the venue insert at index 2 precedes the segment view so that view ends up last.
        /// </summary>
        private async Task ottieniInformazioniEventoAsync()
        {
            try
            {
                today = await Sistema.Sistema.Instance.getDataAsync();

                //AGGIUNGE DATI EVENTO COME PREZZO E LOCALE
                await _evento.getInformazioniFromNodiAsync();

                //Aggiungo dopo il recupero dei dati una view con il locale dell'evento a schermo
                mostraViewLocale();

                //genero le informazioni del prezzo
                await generaStackPrezzoAsync();
                //mostra la sezione selezionata
                gestisciCambiamentoSegmented(SegementedControl.Children[SegementedControl.SelectedSegment].Text);
                //Renderizza il bottone di acquisto alla fine della pagina
                await mostraBottoneAcquistoAsync();
            }
            catch (Exception e)
            {
                // Any failure shows its message and skips the remaining steps, so the button may
                // never appear.
                await App.mostraErrore(e.Message);
            }

        }
        private void mostraViewLocale()
        {
            // Uses localeAssociato, which this class reads only after getInformazioniFromNodiAsync
            // has run.
            stackInformazioni.Children.Insert(2, new Hangover.View.view_Locale_orizzontale(this._evento.localeAssociato));
        }
        private async Task mostraBottoneAcquistoAsync()
        {
            today = await Sistema.Sistema.Instance.getDataAsync();
            Boolean isFinito = this._evento.isFinito(today);

            // Substring checks, so a type such as "Prevendita VIP" also gets the button.
            if (_evento.Tipo.Contains("Lista") || _evento.Tipo.Contains("Prevendita") || _evento.Tipo.Contains("Speciale"))
            {
                bottoneAcquisto = new Hangover.View.view_bottoneEvento(
                                this._evento,
                                this
                               );

                StackBottone.Children.Add(bottoneAcquisto);
            }

            // For ended events the button stays visible but disabled; types without a button are
            // skipped by the null check.
            if (isFinito && bottoneAcquisto != null)
            {
                //l'evento è finito: il bottone di acquisto o di richiesta del biglietto viene disabilitato
                bottoneAcquisto.disabilita();
            }
        }


        public void refreshRecensioni()
        {
            // Rebuilds only while the reviews segment is selected; otherwise new reviews appear on
            // the next switch to it.
            if (SegementedControl.Children[SegementedControl.SelectedSegment].Text.Equals(AppResources.lbl_reviews))
            {
                this.gestisciCambiamentoSegmented(SegementedControl.Children[SegementedControl.SelectedSegment].Text);
            }
        }
        /// <summary>
        /// Removes the last child only when the count is exactly 5, taken as the fixed children
        /// plus one segment view; any other count is left untouched and errors are swallowed.
        /// </summary>
        private void pulisciSchermata()
        {
            //non pulisco lo stack iniziale!
            if (this.stackInformazioni.Children.Count == 5)
            {
                try
                {
                    this.stackInformazioni.Children.RemoveAt(this.stackInformazioni.Children.Count - 1);
                }
                catch (Exception)
                {

                }
            }
        }
        #region GENERA INFORMAZIONI EVENTO
        /// <summary>
        /// Three cases in order: free event shows a "Gratuito" label, an empty price list falls
        /// back to the single Prezzo value, otherwise the price for the user's age bracket is used;
        /// each replaces the child at index 1.
        /// </summary>
        public async Task generaStackPrezzoAsync()
        {

            StackLayout stackPrezzo = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            if (_evento.isGratuito())
            {
                Label lbl_free = new Label()
                {
                    Text = "Gratuito",
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 20, 0, 20)
                };
                stackPrezzo.Children.Add(lbl_free);
                this.stackInformazioni.Children.RemoveAt(1);
                this.stackInformazioni.Children.Insert(1, stackPrezzo);

                return;
            }

            if (_evento.prezzi.Count == 0)
            {
                StackLayout stackPrezzoOld = await Factory.factory_paginaEvento.Instance.getStackPrezzoOldAsync(_evento.Prezzo);
                this.stackInformazioni.Children.RemoveAt(1);
                this.stackInformazioni.Children.Insert(1, stackPrezzoOld);
                return;
            }

            //ottengo il prezzo dell'evento in base alla fascia d'età dell'utente 
            Model.PrezzoEvento PrezzoUtente = await _evento.getPrezzoUtenteAsync();
            StackLayout stackPrezzo_New = await Factory.factory_paginaEvento.Instance.getStackPrezzoNewAsync(PrezzoUtente);
            this.stackInformazioni.Children.RemoveAt(1);
            this.stackInformazioni.Children.Insert(1, stackPrezzo_New);


        }


        #endregion
        #region ALTRO METODI

        /// <summary>
        /// False if the event has ended by the fetched date or is sold out; true otherwise.
        /// </summary>
        public async Task<Boolean> canUserBuyAsync()
        {
            Int64 tempDate = await Sistema.Sistema.Instance.getDataAsync();
            if (getEvento().isFinito(tempDate))
            {
                return false;
            }
            if (getEvento().isSoldOut())
            {
                return false;
            }

            return true;

        }
        #endregion


        #region RECORD SU DATI INSERITI
        /// <summary>
        /// Event handler for a newly added review; reloads the list only if it is visible.
        /// </summary>
        public void gestisciNuovaRecensione(object sender, EventArgs e)
        {
            this.refreshRecensioni();
        }
        #endregion

        private void gestisciSegmented(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            // Segment changes are ignored until the event data has loaded, so no view is built
            // from an incomplete event.
            if (!_evento.areDatiDisponibili())
            {
                return;
            }

            this.gestisciCambiamentoSegmented(SegementedControl.Children[SegementedControl.SelectedSegment].Text);
        }
        /// <summary>
        /// Compares against localized labels; text matching none of them leaves only the cleared
        /// stack.
        /// </summary>
        private void gestisciCambiamentoSegmented(String cosaMostrare)
        {
            this.pulisciSchermata();

            if (cosaMostrare.Equals(AppResources.lbl_info))
            {
               
                this.stackInformazioni.Children.Add(Factory.factory_paginaEvento.Instance.generaInformazioni(_evento));
            }

            if (cosaMostrare.Equals(AppResources.lbl_position))
            {
                this.stackInformazioni.Children.Add(Factory.factory_paginaEvento.Instance.generaMappaLocale(_evento));
            }

            if (cosaMostrare.Equals(AppResources.lbl_reviews))
            {
                this.stackInformazioni.Children.Add(Factory.factory_paginaEvento.Instance.getStackRecensioni(this));
            }
        }

        public Boolean goRegistrazione()
        {
            // Anonymous users get a modal page in a white navigation bar; returning true tells the
            // caller the action was redirected. The push is not awaited.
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
