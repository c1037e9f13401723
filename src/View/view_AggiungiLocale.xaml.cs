/*
 * Shows a view_Locale layout and, on a button click, passes the carousel's current Model.Locale to
 * App.corrente.aggiungiLocalePreferitiAsync. A loading indicator is shown during the call, and any
 * failure message from the result is displayed.
 */
using System;
using Hangover;
using static Hangover.PersistanceStorage.PersistanceStorage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_AggiungiLocale : ContentView
    {
        #region Var.Istanza

        CarouselView carousel;

        #endregion

        #region UI

        public view_AggiungiLocale(CarouselView cw)
        {
            InitializeComponent();

            // Index 0 puts the view_Locale layout ahead of whatever stackPagina already holds.
            stackPagina.Children.Insert(0, new view_Locale().layoutPagina);
            carousel = cw;
        }

        #endregion

        #region Logica

        async void gestisciSelezioneLocale(object o, EventArgs e)
        {
            if (carousel.CurrentItem == null)
            {
                return;
            }
            Model.Locale localeSelezionato = (Model.Locale)carousel.CurrentItem;

            Button bottoneTremabile = (Button)o;

            // Disabling the sender blocks repeat taps while the call is pending. The cast assumes
            // this handler is attached to a Button.
            bottoneTremabile.IsEnabled = false;

            await App.mostraIndicatoreCaricamento();

            uploadObjectWrapper risultatoOperazione = await App.corrente.aggiungiLocalePreferitiAsync(localeSelezionato);
            if (!risultatoOperazione.isSuccessFull())
            {
                await App.mostraErrore(risultatoOperazione.message);
            }

            await App.dismissLoandingIndicator();
        }

        #endregion
    }
}
