/*
 * Holds app-wide static state and helpers. The constructor wraps a login page in a navigation bar
 * and stores it as the root page, and every alert, page push and popup helper then goes through
 * that stored root. The signed-in user is kept in a static field, read and written through a
 * getter and setter. Popup helpers push and pop on the root's navigation stack, so each loading
 * indicator shown should be matched by one dismiss call, or all of them cleared at once.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Hangover.Sistema.Sistema;

using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Hangover.Model;

namespace Hangover {
	public partial class App : Application {
        /// <summary>
        /// Set only by the constructor, so the helpers below need an App instance to exist first.
        /// </summary>
        public static Page mainPage = null;

        public static Hangover.Menu.TabbedMenu menu;

        public static string URLDOWNLOAD = "www.download-site.example/redirect-download";

        public static int DAYSUNTILREVIEW = 1;
        public static int TIMEOPENED = 2;

        public static bool DEVELOPMENT = false;

        public static Utente corrente;
        public static Utente getCorrente() {
            return corrente;
        }
        public static void setCorrente(Utente utente) {
            corrente = utente;
        }

        /// <summary>
        /// A user with no ID counts as an anonymous login; corrente must already be set.
        /// </summary>
        public static bool isLoginAnonimo() {
            return corrente.ID == null;
        }

        public App () {
            InitializeComponent();
           
            // The bar text uses the same orange as the ArancioHangover resource.
            MainPage = new NavigationPage(new Pagine.cp_LoginPage()) {
                BarBackgroundColor = Color.White,
                BarTextColor = Color.FromHex("#FF7F00"),
            };
            mainPage = MainPage;
        }

        protected override void OnStart () {}

        protected override void OnSleep () {}

        protected override void OnResume () {}
     
        /// <summary>
        /// Pushes onto the root navigation stack, so the page appears above the current page,
        /// outside the menu.
        /// </summary>
        public async static Task mostraPaginaFuoriMenu(Page page) {
            await mainPage.Navigation.PushAsync(page);
        }

        public static void cambiaTitoloPaginaMenu(string nuovoTitolo)
        {
            // menu must be assigned before this is called.
            menu.Title = nuovoTitolo;
        }

        public static bool isAndroidPlatform () {
            return Device.RuntimePlatform == Device.Android;
        }

        public static bool isIosPlatform () {
            return Device.RuntimePlatform == Device.iOS;
        }

        public static string getCurrentSystemVersion() {
            return VersionTracking.CurrentVersion;
        }

        public async static Task mostraPopupDownload() {
            // The browser opens only after the user taps the button and the alert closes.
            await showAwaitableMessage("L'applicazione non è aggiornata, scarica subito l'ultima versione!", "Attenzione", "Aggiorna", async () => {
                Hangover.Sistema.Sistema.Instance.apriBrowserInternet(URLDOWNLOAD);
            });
        }

        public async static Task mostraErrore(string testo) {
            await mainPage.DisplayAlert(AppResources.lbl_error, testo, "ok");
        }

        public async static Task mostraAvviso(string testo) {
            await mainPage.DisplayAlert(AppResources.lbl_warning, testo, "ok");
        }
        

        public async static Task mostraIndicatoreCaricamento() {
            // In this helper and the two below, any exception from pushing or popping popups is
            // caught and ignored, so callers never see a failure.
            try {
                await mainPage.Navigation.PushPopupAsync(new Popup.p_Loading_indicator());
            } catch (Exception e) {}
        }

        public async static Task dismissLoandingIndicator() {
            try {
                await mainPage.Navigation.PopPopupAsync();
            } catch (Exception e) {}
        }

        public async static Task dismissAllPopup() {
            try {
                await mainPage.Navigation.PopAllPopupAsync();
            } catch (Exception e) {}
        }

        public async static Task showAwaitableMessage(string message, string title, string buttonText, Action afterHideCallback) {
            await mainPage.DisplayAlert(title, message, buttonText);
            // The callback runs only after the alert is dismissed, and a null callback is allowed.
            afterHideCallback?.Invoke();
        }

        public static double getAltezzaSchermo() {
            // Reads the current main page rather than the stored root. Before the first layout
            // pass, Xamarin.Forms reports -1 here.
            return Application.Current.MainPage.Height;
        }

        public static double getLarghezzaSchermo() {
            return Application.Current.MainPage.Width;
        }

    }
}
