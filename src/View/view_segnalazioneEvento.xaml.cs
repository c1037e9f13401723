/*
 * Backs the not-found panel: the XAML button's Clicked event runs gestisciSegnalazione, which
 * opens a p_Segnalazione popup prefilled with a request message.
 */
using Hangover.Popup;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_segnalazioneEvento : ContentView
    {
        public view_segnalazioneEvento()
        {
            InitializeComponent();
        }

        //creo l'evento per la gestione del Button "Segnala" 
        async void gestisciSegnalazione(object sender, EventArgs e)
        {
            // The $ string has no placeholders, so every popup starts with the same fixed text.
            await Navigation.PushPopupAsync(new p_Segnalazione($"Vorrei che aggiungeste ad Hangover l'evento chiamato: "));
        }
    }
}
