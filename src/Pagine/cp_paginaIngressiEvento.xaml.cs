/*
 * Lists the ways a user can get into an event and lets them take one. The constructor starts
 * determinaIngressi without awaiting it. That method either shows a sold-out notice and stops, or
 * collects one wrapperIngresso per open option: list entry if the user is not already on the list,
 * presale if not already bought, and each special ticket the user has neither bought nor booked.
 * The options are sorted by price and bound to the list view. Tapping a row routes on the runtime
 * type of the wrapped ticket to joining the list, a presale (free claim or card payment popup) or
 * a special ticket (book or buy through an action sheet). Each successful outcome shows a
 * confirmation and pops this page.
 */
using Hangover.Controller;
using Hangover.Factory;
using Hangover.Model;
using Hangover.PersistanceStorage;
using Hangover.Popup;
using Hangover.Sistema;
using Hangover.View;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using Color = Xamarin.Forms.Color;

namespace Hangover.Pagine
{
    public partial class cp_paginaIngressiEvento : ContentPage
    {
        /// <summary>
        /// Gives access to the Evento whose options are listed; only getEvento is used.
        /// </summary>
        cp_PaginaEvento paginaEvento;
        /// <summary>
        /// Filled by determinaIngressi and then bound as the list's ItemsSource.
        /// </summary>
        List<wrapperIngresso> ingressi = new List<wrapperIngresso>();

        public cp_paginaIngressiEvento(cp_PaginaEvento paginaEvento)
        {
            InitializeComponent();
            this.paginaEvento = paginaEvento;
            // Not awaited, so the list fills in after the page has been built.
            determinaIngressi(this.paginaEvento.getEvento());
        }

        async Task determinaIngressi(Evento evento)
        {
            // The refresh spinner stays on while loading and is switched off on both exit paths,
            // the sold-out return and the normal end.
            listview_ingressi.IsRefreshing = true;
            if (evento.isSoldOut())
            {
                stackPagina.Children.Insert(0, factory_Avvisi.Instance.generaAvvisoOmbra(AppResources.lbl_soldout, Color.Red, Color.White));
                listview_ingressi.IsRefreshing = false;
                return;
            }
            // Tipo is tested with Contains, so one event can offer several kinds at once, e.g. a
            // Tipo holding both "Lista" and "Prevendita" yields two rows.
            if (evento.Tipo.Contains("Lista") && !evento.utentiLista.Contains(App.getCorrente()))
            {
                ingressi.Add(new wrapperIngresso(evento));
            }
            if (evento.Tipo.Contains("Prevendita"))
            {
                // Its result is discarded; it is awaited before the user's price is requested.
                await Sistema.Sistema.Instance.getDataAsync();
                PrezzoEvento prezzoEvento = await evento.getPrezzoUtenteAsync();
                // Adds the presale row only when the current user is not among its buyers.
                if (!prezzoEvento.acquistati.Contains(App.getCorrente()))
                {
                    ingressi.Add(new wrapperIngresso(prezzoEvento));
                }
            }
            if (evento.Tipo.Contains("Speciale"))
            {
                foreach (BigliettoSpeciale b in evento.bigliettiSpeciali)
                {
                    // A special ticket is left out once the user has bought it or booked it.
                    if (!b.acquirenti.Contains(App.getCorrente()) && !b.prenotanti.Contains(App.getCorrente()))
                    {
                        ingressi.Add(new wrapperIngresso(b));
                    }
                }
            }
            // Sort uses CompareTo and orders rows by ascending price, e.g. a free list entry (0)
            // comes before presales at 10 and 15.
            ingressi.Sort();
            // Each row is a cella whose labels bind by name to the wrapper's get properties;
            // uneven rows let the cell set its own height.
            listview_ingressi.ItemTemplate = new DataTemplate(typeof(wrapperIngresso.cella));
            listview_ingressi.HasUnevenRows = true;
            listview_ingressi.ItemsSource = ingressi;
            listview_ingressi.IsRefreshing = false;
        }

        public async Task popPagina()
        {
            await Navigation.PopAsync();
        }
        async void gestisciSelezione(object sender, ItemTappedEventArgs e)
        {
            // The item comes from the ListView's SelectedItem, and a null selection is ignored.
            wrapperIngresso wrapper = (sender as ListView).SelectedItem as wrapperIngresso;
            if (wrapper == null)
            {
                return;
            }
            else if (wrapper.rimasti <= 0)
            {
                // A remaining count of zero or less stops the tap with a no-more-tickets notice
                // before any purchase step.
                await App.mostraAvviso(AppResources.err_no_more_tickets);
                return;
            }
            // Routing is by the runtime type name; any other type is taken to be the Evento that
            // list-entry rows wrap.
            switch (wrapper.ticket.GetType().Name)
            {
                case "PrezzoEvento":
                    PrezzoEvento prezzo = wrapper.ticket as PrezzoEvento;
                    await ottieniPrevendita(prezzo);
                    break;
                case "BigliettoSpeciale":
                    BigliettoSpeciale speciale = wrapper.ticket as BigliettoSpeciale;
                    await ottieniSpeciale(speciale);
                    break;
                default:
                    Evento evento = wrapper.ticket as Evento;
                    await aggiungiUtenteListaAsync(evento);
                    break;
            }
        }
        async Task aggiungiUtenteListaAsync(Evento evento)
        {
            // The loading indicator is dismissed before the result is checked, so it closes on
            // both success and failure.
            await App.mostraIndicatoreCaricamento();
            PersistanceStorage.PersistanceStorage.uploadTicketWrapper esito = await App.getCorrente().aggiungiListaAsync(evento);
            await App.dismissLoandingIndicator();
            if (esito.isSuccessFull())
            {
                // Here the page is popped before the confirmation, while the presale and booking
                // paths show the confirmation first.
                await Navigation.PopAsync();
                await App.mostraAvviso(AppResources.success_ticket_allert);
                return;
            }
            await App.mostraErrore(esito.message);
        }
        async Task ottieniPrevendita(PrezzoEvento prezzo)
        {
            // A nonzero price for the current user opens the card payment popup; a zero price
            // claims the presale at once without payment.
            if (prezzo.getPrezzo(App.getCorrente()) != 0)
            {
                p_CartaCredito paymentPage = new p_CartaCredito(prezzo);
                // Subscribing lets acquistoConcluso confirm and pop this page once the popup
                // reports the purchase.
                paymentPage.purchaseCompleted += acquistoConcluso;
                await Navigation.PushPopupAsync(paymentPage);
            }
            else
            {
                await App.mostraIndicatoreCaricamento();
                PersistanceStorage.PersistanceStorage.uploadTicketWrapper esito = await App.getCorrente().ottieniPrevenditaGratuitaAsync(prezzo);
                await App.dismissLoandingIndicator();
                if (esito.isSuccessFull())
                {
                    await App.mostraAvviso(AppResources.success_ticket_allert);
                    await Navigation.PopAsync();
                    return;
                }
                await App.mostraErrore(esito.message);
            }
        }
        async Task ottieniSpeciale(BigliettoSpeciale speciale)
        {
            List<string> opzioni = new List<string>();
            if (speciale.prenotabile)
                opzioni.Add(AppResources.btn_book);
            if (speciale.acquistabile)
                opzioni.Add(AppResources.lbl_special_ticket_buy);
            // The sheet lists only the options the ticket allows; an answer matching neither
            // option, such as the back button, falls through both checks and does nothing.
            string option = await App.mainPage.DisplayActionSheet(AppResources.lbl_special_ticket_option, AppResources.lbl_back, null, opzioni.ToArray());
            if (option.Equals(AppResources.btn_book))
            {
                await App.mostraIndicatoreCaricamento();
                PersistanceStorage.PersistanceStorage.uploadTicketWrapper esito = await App.getCorrente().prenotaBigliettoSpecialeAsync(speciale);
                await App.dismissLoandingIndicator();
                if (esito.isSuccessFull())
                {
                    await App.mostraAvviso(AppResources.success_ticket_allert);
                    await Navigation.PopAsync();
                    return;
                }
                await App.mostraErrore(esito.message);
                return;
            }
            if (option.Equals(AppResources.lbl_special_ticket_buy))
            {
                p_CartaCredito paymentPage = new p_CartaCredito(speciale);
                paymentPage.purchaseCompleted += acquistoConcluso;
                await Navigation.PushPopupAsync(paymentPage);
            }
        }
        /// <summary>
        /// Runs when a card payment popup raises purchaseCompleted: shows the confirmation, then
        /// pops this page.
        /// </summary>
        public async void acquistoConcluso(object sender, EventArgs e)
        {
            await App.mostraAvviso(AppResources.success_ticket_allert);
            await popPagina();
        }

        /// <summary>
        /// Adapts the three ticket kinds (PrezzoEvento, BigliettoSpeciale, Evento) to the same
        /// display fields, and its get properties are the binding targets of cella.
        /// </summary>
        public class wrapperIngresso : IComparable<wrapperIngresso>
        {
            public object ticket;
            public string title;
            public string description;
            public double price;
            public int rimasti;

            public string getDescrizione { get { return description; } }
            public string getTitle { get { return title; } }
            /// <summary>
            /// E.g. rimasti 3 shows "3 " plus lbl_left, while 0 or a negative count shows
            /// lbl_out_of_stock.
            /// </summary>
            public string getRimasti { get { return rimasti > 0 ? rimasti + " " + AppResources.lbl_left : AppResources.lbl_out_of_stock; } }
            /// <summary>
            /// Zero shows lbl_free; any other price is formatted by double.ToString with the
            /// current culture plus " Euro", e.g. "12.5 Euro".
            /// </summary>
            public string getPrice { get { return price == 0 ? AppResources.lbl_free : price + " Euro"; } }
            public Color getColoreRimasti { get { return rimasti > 0 ? Color.FromHex("#FF7F00") : Color.Red; } }

            public wrapperIngresso(object ingresso)
            {
                ticket = ingresso;
                determinaInformazioniIngresso(ingresso);
            }
            public ViewCell getCell()
            {
                return new cella();
            }
            public void determinaInformazioniIngresso(object ingresso)
            {
                switch (ingresso.GetType().Name)
                {
                    case "PrezzoEvento":
                        PrezzoEvento prezzo = ingresso as PrezzoEvento;
                        title = AppResources.lbl_presale;
                        description = AppResources.lbl_presale_description;
                        // Remaining presales are the capacity minus those already sold, e.g. 100 -
                        // 97 = 3.
                        rimasti = prezzo.evento.NumeroPrevendite - prezzo.evento.nPrevendita;
                        price = prezzo.getPrezzo(App.getCorrente());
                        break;
                    case "BigliettoSpeciale":
                        BigliettoSpeciale biglietto = ingresso as BigliettoSpeciale;
                        title = AppResources.lbl_special_ticket;
                        description = biglietto.descrizione;
                        // numero already holds the seats left after bookings and purchases.
                        rimasti = biglietto.numero;
                        price = biglietto.prezzo;
                        break;
                    default:
                        title = AppResources.lbl_hangover_list;
                        description = AppResources.lbl_hangover_list_description;
                        // List entry: the price is the current user's price for the event, and the
                        // count left is list capacity minus entries, e.g. 50 - 50 = 0, which reads
                        // out of stock and blocks taps.
                        price = (this.ticket as Evento).getPrezzoUtente().getPrezzo(App.getCorrente());
                        rimasti = (this.ticket as Evento).NumeroLista - (this.ticket as Evento).nLista;
                        break;
                }
            }

            public class cella : ViewCell
            {
                public cella()
                {
                    // The row's binding context is its wrapperIngresso, so the labels built inside
                    // contentView resolve against it.
                    View = new contentView();
                }
                public class contentView : ContentView
                {
                    public contentView()
                    {
                        Frame frame = new Frame
                        {
                            CornerRadius = 5,
                            BorderColor = Color.FromHex("#FF7F00"),
                            BackgroundColor = Color.White,
                            Padding = new Thickness(5, 5, 5, 5),
                            Margin = new Thickness(5, 5, 5, 5),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };

                        Content = frame;

                        StackLayout root = new StackLayout
                        {

                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 5
                        };

                        frame.Content = root;

                        Label nome = new Label
                        {
                            TextColor = Color.FromHex("#FF7F00"),
                            FontAttributes = FontAttributes.Bold,
                            FontSize = 20,
                            HorizontalOptions = LayoutOptions.StartAndExpand
                        };
                        nome.SetBinding(Label.TextProperty, new Binding("getTitle"));

                        Label descrizione = new Label
                        {
                            TextColor = Color.FromHex("#FF7F00"),
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.StartAndExpand
                        };
                        descrizione.SetBinding(Label.TextProperty, new Binding("getDescrizione"));

                        Label rimasti = new Label
                        {
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.EndAndExpand
                        };
                        rimasti.SetBinding(Label.TextProperty, new Binding("getRimasti"));
                        rimasti.SetBinding(Label.TextColorProperty, new Binding("getColoreRimasti"));

                        Label price = new Label
                        {
                            TextColor = Color.FromHex("#FF7F00"),
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.StartAndExpand
                        };
                        price.SetBinding(Label.TextProperty, new Binding("getPrice"));

                        // Rows read top to bottom as title, description, price and count left.
                        root.Children.Add(nome);
                        root.Children.Add(descrizione);
                        root.Children.Add(price);
                        root.Children.Add(rimasti);
                    }

                }
            }
            /// <summary>
            /// Two wrappers are equal when their descriptions match, whatever their ticket kind or
            /// price; GetHashCode uses the same field so hashing agrees with equality.
            /// </summary>
            public override bool Equals(object obj)
            {
                wrapperIngresso other = obj as wrapperIngresso;
                if (other == null)
                    return false;
                return other.description.Equals(description);
            }
            public override int GetHashCode()
            {
                return description.GetHashCode();
            }

            /// <summary>
            /// Compares by price alone; equal prices return 0, and List.Sort is not stable, so rows
            /// with the same price may come out in any order.
            /// </summary>
            public int CompareTo(wrapperIngresso other)
            {
                return this.price.CompareTo(other.price);
            }
        }
    }
}
