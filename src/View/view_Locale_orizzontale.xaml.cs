/*
 * Shows one venue as a tappable card and runs its favourites button, whose click handler is wired
 * in the XAML. Tapping the card opens the venue page on the menu's current page. Anonymous users
 * get a modal sign-up flow instead of a save; otherwise the button is locked while the save runs.
 */
using FFImageLoading.Transformations;
using Hangover.Pagine;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_Locale_orizzontale : ContentView
    {
        Model.Locale daVisualizzare;
        public view_Locale_orizzontale(Model.Locale locale)
        {
            InitializeComponent();
            // One object feeds the bindings, the tap handler and the save; with a null venue, taps
            // do nothing.
            this.BindingContext = daVisualizzare = locale;
            //TAP
            TapGestureRecognizer tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.Tapped += async (s, e) =>
            {
                if (daVisualizzare != null)
                {
                    cp_PaginaLocale paginaLocale = new cp_PaginaLocale(daVisualizzare);
                    await App.menu.CurrentPage.Navigation.PushAsync(paginaLocale);
                }
            };
            this.GestureRecognizers.Add(tap);
        }

        private async void gestisciAggiuntaPreferitiAsync(object sender, System.EventArgs e) 
        {
            if (App.isLoginAnonimo())
            {
                await App.mainPage.Navigation.PushModalAsync(new NavigationPage(new cp_AttractModePage()) { BarBackgroundColor = Color.White, BarTextColor = Color.FromHex("#FF7F00") });
                return;
            }
            // Disabled before the await, so further clicks cannot start a second save while the
            // first is pending.
            disabilitaPulsantePreferito();
            var risultato = await App.getCorrente().aggiungiLocalePreferitiAsync(daVisualizzare);
            if (!risultato.isSuccessFull())
            {
                await App.mostraErrore(risultato.message);
                // Unlocked only on failure, so the user can retry.
                abilitaPulsantePreferito();
                return;
            }
            segnalaPreferito();
        }

        private void disabilitaPulsantePreferito() 
        {
            favButton.Text = AppResources.lbl_loading;
            favButton.IsEnabled = false;
        }
        private void segnalaPreferito() 
        {
            favButton.Text = AppResources.btn_favourite;
            // Stays disabled after a successful save.
            favButton.IsEnabled = false;
        }
        private void abilitaPulsantePreferito()
        {
            favButton.Text = AppResources.btn_add_favourite;
            favButton.IsEnabled = true;
        }
    }
}
