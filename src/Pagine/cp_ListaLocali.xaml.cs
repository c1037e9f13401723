/*
 * Shows a titled list of Locale objects drawn with cella_Locale cells. Tapping an item opens a
 * cp_PaginaLocale page for that item, and the selection is cleared once the push has finished.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Hangover.View;
using Hangover.Model;
using Hangover.Celle;

namespace Hangover.Pagine
{
    public partial class cp_ListaLocali : ContentPage
    {
        /// <summary>
        /// Holds the same list reference that the ListView displays.
        /// </summary>
        List<Locale> _locali;

        public cp_ListaLocali (List<Locale> locali, string titolo)
		{
			InitializeComponent ();
            Title = titolo;

            _locali = locali;
            inizializzaLista(locali);
		}

        void inizializzaLista(List<Locale> locali)
        {
            listLocali.ItemTemplate = new DataTemplate(typeof(cella_Locale));
            listLocali.ItemsSource = new List<Utente>();
            // The empty List<Utente> assigned just before is replaced at once, so the rows shown
            // come from locali.
            listLocali.ItemsSource = locali;
        }

        async void gestisciLocaleSelezionato(object sender, ItemTappedEventArgs e)
        {
            Locale locale = ((ListView)sender).SelectedItem as Locale;

            await Navigation.PushAsync(new cp_PaginaLocale(locale));

            // This runs only after PushAsync has finished. Clearing SelectedItem removes the
            // highlight that is left on the tapped row.
            listLocali.SelectedItem = null;
        }
    }
}
