/*
 * Shows a Xamarin.Forms page that lists events, split into upcoming and finished by a segmented
 * control and narrowed by a search bar. The constructors store the full event list and render it
 * once. Segment changes and search text changes both go through determinaEventidaVisualizzare,
 * which filters by isFinito and passes the result to aggiornaLista, which rebinds the ListView.
 * Tapping a row pushes that event's detail page onto the navigation stack.
 */
using Hangover.Celle;
using Hangover.Converter;
using Hangover.Model;
using Hangover.Ricerca;
using Hangover.View;
using SegmentedControl.FormsPlugin.Abstractions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_ListaEventi : ContentPage
    {

        private List<Evento> datasource;
        /// <summary>
        /// Taken once when the page is built, so an event that ends while the page stays open keeps
        /// its original classification.
        /// </summary>
        private long oggi = converter_DateTime.DataTimeToUnixTimeStamp(DateTime.Now);
        public enum scopePagine
        {
            passati, futuri
        }

        public cp_ListaEventi(List<Evento> input,string titolo)
        {
            InitializeComponent();
            this.Title = titolo;
            this.datasource = input;


            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                search_bar.TextColor = Xamarin.Forms.Color.FromHex("#FF7F00");

            }

            mostraEventi(this.datasource);
        }
        /// <summary>
        /// Segment 0 shows upcoming events and segment 1 finished ones, so the scope preselects the
        /// matching segment before the first render.
        /// </summary>
        public cp_ListaEventi(List<Evento> input,string titolo, scopePagine scope)
        {
            InitializeComponent();
            this.Title = titolo;
            this.datasource = input;


            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                search_bar.TextColor = Xamarin.Forms.Color.FromHex("#FF7F00");

            }


            if (scope == scopePagine.futuri)
            {
                this.SegControl.SelectedSegment = 0;
            }
            else
            {
                this.SegControl.SelectedSegment = 1;
            }

            mostraEventi(this.datasource);

        }


        void mostraEventi(List<Evento> input)
        {
            // An empty input leaves the ListView untouched instead of binding an empty source.
            if (input.Count != 0)
            {
                determinaEventidaVisualizzare(input, SegControl.SelectedSegment);
            }
        }


        //Cambiamento visualizzazione
        private void gestisciCambiamentoTipoEventi(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            SegmentedControl.FormsPlugin.Abstractions.SegmentedControl seg = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;
            // Clearing the search text makes the segment change filter the whole datasource rather
            // than earlier search results.
            search_bar.Text = "";
            this.determinaEventidaVisualizzare(this.datasource, seg.SelectedSegment);
        }

        void determinaEventidaVisualizzare(List<Evento> tutti, int indice)
        {
            List<Evento> daMostrare = new List<Evento>();
            // Any index other than 0 or 1 leaves daMostrare empty, which clears the list.
            switch (indice)
            {
                case 0:
                    daMostrare = tutti.FindAll((evento) => { return !(evento.isFinito(oggi)); });
                    break;
                case 1:
                    daMostrare = tutti.FindAll((evento) => { return (evento.isFinito(oggi)); });

                    break;

            }
            aggiornaLista(daMostrare);

        }

        void aggiornaLista(List<Evento> input)
        {
            lista_eventi.IsRefreshing = true;
            lista_eventi.ItemTemplate = new DataTemplate(typeof(cella_Evento_new));
            lista_eventi.HasUnevenRows = true;

        
            // An empty list is bound first so the view drops its old items even when input is the
            // same list instance already bound.
            lista_eventi.ItemsSource = new List<Evento>();
            lista_eventi.ItemsSource = input;
       
            

            lista_eventi.IsRefreshing = false;
        }



        //Ricerca eventi
        private void testoCambiato(object sender, TextChangedEventArgs e)
        {
            string str = ((SearchBar)sender).Text;
            if (str != null)
            {
                // Search runs over the full datasource, and the current segment's filter is then
                // applied to the matches.
                List<Evento> searchedEvents = (List<Evento>)Ricerca.Ricerca.Instance.ricerca<Evento>(str, this.datasource);

                determinaEventidaVisualizzare(searchedEvents, this.SegControl.SelectedSegment);

            }


        }



        //selezione listview
        private async void gestisciSelezioneAsync(object sender, ItemTappedEventArgs e)
        {
            // The event is read from the ListView's SelectedItem rather than from the tap
            // arguments.
            Evento evento = (Evento)((ListView)sender).SelectedItem;

            await this.Navigation.PushAsync(new cp_PaginaEvento(evento));



        }





    }
}
