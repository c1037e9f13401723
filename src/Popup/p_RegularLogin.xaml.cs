/*
 * A login popup that takes an email and password, checks that the service is online and the app is
 * current, then hands the logged-in user to the login page that opened it. After
 * InitializeComponent, each constructor applies platform-specific layout tweaks. A login attempt
 * runs in order: empty-field checks, a loading indicator, the service status check, and finally
 * the login call. The close button and the password-recovery button are handled separately.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Converters.TypeConverters;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Animations.Base;
using Hangover.Pagine;


namespace Hangover.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_RegularLogin : PopupPage
    {
        /// <summary>
        /// The login page that receives the authenticated user; only the constructor that takes a
        /// page assigns it.
        /// </summary>
        cp_LoginPage login_page;

        public p_RegularLogin()
        {
            InitializeComponent();

            // Layout tweaks must run after InitializeComponent, since they change the named
            // controls it creates.
            impostaInterfaccia();
        }

        public p_RegularLogin(cp_LoginPage login)
        {
            InitializeComponent();
            this.login_page = login;

            
            impostaInterfaccia();
        }

        private void impostaInterfaccia()
        {

            // On iOS only the label font changes, and the method returns early.
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.login_label.FontFamily = "My-FontRegular";
                return;
            }

            // Other platforms get the Albas font, 40-unit buttons with a 40x40 close button, and
            // -10 top margins that pull the fields and label upward.
            this.login_label.FontFamily = "Albas.otf#Albas";
            login_btn.HeightRequest = 40;
            forg_pswd_btn.HeightRequest = 40;
            this.login_label.Text = "Login ";
            this.close_btn.Margin = new Thickness(0, 0, 0, 0);
            this.close_btn.HeightRequest = 40;
            this.close_btn.WidthRequest = 40;
            this.email_field.Margin = new Thickness(10, -10, 10, 0);
            this.password_field.Margin = new Thickness(10, -10, 10, 0);
            login_label.Margin = new Thickness(0, -10, 0, 0);
        }


        /// <summary>
        /// The loading indicator is pushed before the service check; the offline, outdated-app and
        /// failed-login paths close it.
        /// </summary>
        async void regularLogin(object sender, EventArgs e)
        {
            //Nessun email inserita
            if (string.IsNullOrWhiteSpace(email_field.Text))
            {
                // An empty or whitespace-only field shows a warning and stops before the loading
                // indicator or any network call.
                await App.mostraAvviso(AppResources.error_no_email);
                return;
            }

            //Nessun password inserita
            if (string.IsNullOrWhiteSpace(password_field.Text))
            {
                await App.mostraAvviso(AppResources.error_no_password);
                return;
            }


            //Mostra indicatore di caricamento
            await Navigation.PushPopupAsync(new p_Loading_indicator());

            //Verifica stato servizio e aggiornamento
            var response = await PersistanceStorage.PersistanceStorage.Instance.getStatoServizioAsync();
            if (response.data.online == false)
            {
                await App.dismissLoandingIndicator();
                // When the service reports it is offline, the reason text it returns is shown to
                // the user.
                await App.mostraAvviso(response.data.reason);
                return;
            }

            // The update prompt is skipped when DEVELOPMENT is true, so development builds bypass
            // the version check.
            if (response.data.isAppUpdated() == false && App.DEVELOPMENT == false)
            {
                await App.dismissLoandingIndicator();
                await App.mostraPopupDownload();
                return;
            }



            //Effettua login
            var user = await Login.DefaultLogin.login(email_field.Text, password_field.Text);

            //Mostra all'utente l'errore
            if (user == null)
            {
                try
                {
                    await Navigation.PopPopupAsync(); //Chiudi Indicatore Caricamento
                }
                catch (Exception)
                {
                    /* ignora errore, pagina gia' chiusa da utente */
                }

                // After a failed login this popup stays open with its fields filled in, so the
                // user can retry.
                return;
            }
            else
                login_page.Login(user);
        }

        async void chiudiView(object sender, EventArgs e)
        {
 
            // Closes every popup on the stack, not just this one.
            await Navigation.PopAllPopupAsync();
        }

        async void showRecuperaPassword(object sender, EventArgs e)
        {
            // The recovery popup is prefilled with whatever email is currently typed.
            await Navigation.PushPopupAsync(new p_Recupera_Password(email_field.Text));
        }
    }
}
