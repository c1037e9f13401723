/*
 * Lets the user edit a profile and save it. The constructor keeps the given Utente, exposes the
 * XAML stack_pagina through stack_pagina_out, and hands this page, the display key and the user to
 * factory_SchermateImpostazioni. It then adds a save toolbar button that runs salvaModificheUser.
 * That method checks name, surname and cellphone, then sends the user to aggiornaUtenteAsync.
 */
using System;
using Hangover.Factory;
using Hangover.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.Abstract;
using Hangover.PersistanceStorage;
namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_Schermata_Modifica : ContentPage
    {
        Utente user;
        
        public StackLayout stack_pagina_out;
        
        public cp_Schermata_Modifica(Utente input, string cosa_visualizzare)
        {
            user = input;
            InitializeComponent();
            // Must follow InitializeComponent, which creates stack_pagina, and come before the
            // factory receives this page.
            stack_pagina_out = stack_pagina;
            factory_SchermateImpostazioni factory = new factory_SchermateImpostazioni(this, cosa_visualizzare, user);
            //Aggiungo il bottone salva al menu
            ToolbarItems.Add(new ToolbarItem()
            {
                Text = AppResources.lbl_save,
                Command = new Command(() => salvaModificheUser())
            });

        }

        //Funzione che salva le modifiche intrdotte dall'utente
        private async void salvaModificheUser()
        {
            // A missing field shows its error and nothing is saved.
            if(string.IsNullOrEmpty(user.Nome)||string.IsNullOrWhiteSpace(user.Nome))
            {
                await App.mostraErrore(AppResources.error_no_name);
                return;
            }
            // Checks run in order and stop at the first blank field, so with name and surname both
            // blank only the name error appears.
            if (string.IsNullOrEmpty(user.Cognome) || string.IsNullOrWhiteSpace(user.Cognome))
            {
                await App.mostraErrore(AppResources.error_no_surname);
                return;
            }
            if (string.IsNullOrEmpty(user.Cellulare) || string.IsNullOrWhiteSpace(user.Cellulare))
            {
                await App.mostraErrore(AppResources.error_no_cellphone);
                return;
            }
            await App.mostraIndicatoreCaricamento();
            var result = await App.getCorrente().aggiornaUtenteAsync(user);
            if(!result.isSuccessFull())
            {
                // After a failed update the error is shown, but the popups are still dismissed and
                // the page is still popped below.
                await App.mostraErrore(result.message);
            }
            //Dissmissa tutti i popup
            await App.dismissAllPopup();
            //Rimuove quetsa pagina
            await Navigation.PopAsync();
        }
    }
}
