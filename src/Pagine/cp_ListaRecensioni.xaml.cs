/*
 * Shows a titled list of Recensione objects in cells of variable height on a white background.
 * Tapping a review opens a cp_PaginaEvento page for the event of that review. The constructor
 * calls inizializzaLista after InitializeComponent, because that method uses lista_recensioni.
 */
using System;
using System.Collections.Generic;

using Hangover.Model;
using Hangover.View;
using Hangover.Celle;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Pagine
{
    public partial class cp_ListaRecensioni : ContentPage
    {
        /// <summary>
        /// Holds the same list reference that is used as the ItemsSource of the ListView.
        /// </summary>
        List<Recensione> dataSource;

        public cp_ListaRecensioni (List<Recensione> recensioni, string Titolo)
		{
			InitializeComponent ();
            this.dataSource = recensioni;
            Title = Titolo;

            inizializzaLista(recensioni);
		}

        void inizializzaLista(List<Recensione> recensioni)
        {
            lista_recensioni.ItemTemplate = new DataTemplate(typeof(cella_recensione));    // template celle lista
            lista_recensioni.ItemsSource = recensioni;                                     // sorgente di dati
            lista_recensioni.HasUnevenRows = true;                                         // celle di altezza dinamica
            lista_recensioni.BackgroundColor = Color.White;

            // The handler is added in code, so it is attached again on every call to
            // inizializzaLista.
            lista_recensioni.ItemTapped += async (sender, e) =>
            {
                // The tapped review is taken from SelectedItem rather than from e.Item.
                Recensione recensioneSelezionata = (sender as ListView).SelectedItem as Recensione;

                // spostamento sulla pagina evento
                await Navigation.PushAsync(new cp_PaginaEvento(recensioneSelezionata.evento));
            };
        }
    }
}
