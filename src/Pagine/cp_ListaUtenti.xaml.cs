/*
 * Shows a titled list of Utente objects in cella_Utente cells. A tapped user opens either the
 * user's own profile through App.menu or a cp_ProfiloAltroUtente page for that user.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Hangover.Model;

namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_ListaUtenti : ContentPage
    {
        List<Utente> _utenti;

        public cp_ListaUtenti (List<Utente> utenti, string titolo)
		{
			InitializeComponent ();
            Title = titolo;
            _utenti = utenti;

            inizializzaLista(utenti);
		}

        void inizializzaLista(List<Utente> utenti)
        {
            listUtenti.ItemTemplate = new DataTemplate(typeof(Celle.cella_Utente));   // template celle lista
            listUtenti.ItemsSource = new List<Utente>();                              // sorgente di dati
            // The empty list assigned first is replaced at once, so the rows shown are the utenti
            // that were passed in.
            listUtenti.ItemsSource = utenti;
        }

        async void gestisciSelezione(object sender, ItemTappedEventArgs e)
        {
            Utente item = ((ListView)sender).SelectedItem as Utente;

            // The own-profile branch is taken only when the login is not anonymous and the current
            // user Equals the tapped item. All other taps push the page for another user's
            // profile.
            if (!App.isLoginAnonimo() && App.getCorrente().Equals(item))
            {
                App.menu.mostraProfilo();
            }
            else
            {
                await Navigation.PushAsync(new cp_ProfiloAltroUtente(item));
            }
        }
    }
}
