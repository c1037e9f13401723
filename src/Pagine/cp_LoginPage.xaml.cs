/*
 * Login page that builds its sign-in buttons from a stack supplied by factory_LoginPage and routes
 * each button to its own flow: registration, a regular-login popup, anonymous sign-in or Facebook
 * sign-in. The first appearance of any instance triggers auto-login. A successful sign-in reaches
 * Login, which dismisses all popups and opens a modal TabbedMenu for the user.
 */
using Hangover.Controller;
using Hangover.Factory;
using Hangover.Login;
using Hangover.Menu;
using Hangover.Model;
    using Hangover.PersistanceStorage;
using Hangover.Popup;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_LoginPage : ContentPage
    {
        /// <summary>
        /// Static, so it is shared by every instance of this page and auto-login runs at most once
        /// per process.
        /// </summary>
        private static bool prima = true;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (prima)
            {
                prima = false;
                c_Login.autoLogin(this);
            }
        }
        public cp_LoginPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            generaInterfacciaLogin();
        }

        private void generaInterfacciaLogin()
        {
            factory_LoginPage.loginStack stack = factory_LoginPage.Instance.getLoginStack();

            stack.getAnonymusButton().Clicked += gestisciLoginAnonimo;
            stack.getLoginButton().Clicked += gestisciLoginRegolare;
            stack.getRegistationButton().Clicked += gestisciRegistrazioneAsync;
            // The stack may have no Facebook button, so that handler is attached only when one
            // exists.
            if (stack.getFacebookLoginButton() != null)
            {
                stack.getFacebookLoginButton().Clicked += gestisciLoginFacebook;
            }

            // Index 1 places the stack after the first child of stackPagina, which must therefore
            // already have at least one child.
            stackPagina.Children.Insert(1, stack);
        }

        public void Login(Utente user)
        {
            try
            {
                App.dismissAllPopup();



                // The push is started without being awaited, and the new menu is also kept in
                // App.menu.
                Navigation.PushModalAsync(App.menu = new TabbedMenu(user));

            }
            catch (Exception)
            {

            }
        }

        async void gestisciRegistrazioneAsync(object sender, EventArgs e)
        {
            
            await Navigation.PushAsync(new cp_Registrazione());
        }

        async void gestisciLoginRegolare(object sender, EventArgs e)
        {
            // The popup receives this page.
            await Navigation.PushPopupAsync(new p_RegularLogin(this), true);
        }
        async void gestisciLoginAnonimo(object sender, EventArgs e)
        {
            await App.mostraIndicatoreCaricamento();
            // Checks the service status before anonymous sign-in; if it is offline, the loading
            // indicator is closed, the reason is shown and sign-in stops here.
            PersistanceStorage.PersistanceStorage.statusWrapper wrap =  await PersistanceStorage.PersistanceStorage.Instance.getStatoServizioAsync();
            if(!wrap.data.online)
            {
                await App.dismissLoandingIndicator();
                await App.mostraAvviso(wrap.data.reason);
                return;
            }
            Utente  user = await Hangover.Login.AnonymousLogin.loginAnonimo();
            // A null user skips Login, but the popup pop and indicator dismissal below still run.
            if (user != null)
            {
                Login(user);
            }
            try
            {
                // Any failure while popping, such as no popup being open, is ignored.
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception)
            {

            }
            await App.dismissLoandingIndicator();
        }

        async void gestisciLoginFacebook(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new cp_FacebookLoginView());
        }
    }
}
