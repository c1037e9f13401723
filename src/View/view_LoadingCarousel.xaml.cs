using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_LoadingCarousel : ContentView
    {
        public StackLayout stackPagina;
        // EMPTY_MESSAGE: messaggio che verrá visualizzato quando non sono caricati elementi nel carousel
        private string EMPTY_MESSAGE = AppResources.lbl_no_data;
        public CarouselView carousel;

        public view_LoadingCarousel()
        {
            InitializeComponent();

            // si definiscono un riferimento esterno alla pagina e la sua altezza
            stackPagina = stack_schermata;
            stack_schermata.HeightRequest = Factory.factory_carousel.ALTEZZACAROUSELEVENTI;

            // si imposta corrente il caricatore per visualizzare l'indicatore di caricamento
            mostraIndicatoreCaricamento();
        }

        // mostraIndicatoreCaricamento: modifica la view corrente per visualizzare il caricamento in attesa di evento/i
        public void mostraIndicatoreCaricamento()
        {
            svuotaSchermata();
            stack_schermata.Children.Add(new ActivityIndicator
            {
                Color = (Color)Application.Current.Resources["ArancioHangover"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsRunning = true
            });
        }

        // mostraAvvisoCarouselVuota: modifica la view corrente per avvisare all'utente che non ci sono dati da mostrare
        public void mostraAvvisoCarouselVuota()
        {
            svuotaSchermata();
            stack_schermata.Children.Add(new Label
            {
                Text = EMPTY_MESSAGE,
                Font = Font.BoldSystemFontOfSize(15),
                TextColor = (Color)Application.Current.Resources["ArancioHangover"],
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 10, 0, 10)
            });
        }

        // aggiornaCarousel: aggiorna la view corrente con il new carousel
        public void aggiornaCarousel<T>(ICollection<T> input)
        {
            svuotaSchermata();
            if (input.Count == 0)
            {
                mostraAvvisoCarouselVuota();
                return;
            }
            stack_schermata.Children.Add(carousel = Factory.factory_carousel.Instance.generaCarouselView(input));
        }

        protected void svuotaSchermata()
        {
            try
            {
                stack_schermata.Children.Clear();
            }
            catch (Exception) { }
        }
    }
}
