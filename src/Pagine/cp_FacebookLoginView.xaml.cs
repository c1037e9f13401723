/*
 * Runs a Facebook sign-in as soon as the page is built: it checks the service status, asks the
 * Facebook client for the user's profile fields, stores a token on the Facebook singleton and
 * tries a backend login with that token. A successful login opens the tabbed menu as a modal over
 * the main page and then pops this page. A failed login pushes the registration page with the
 * downloaded profile instead. A cancelled request, an offline service or an exception pops the
 * page, the last two after showing a message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.Menu;
using Hangover.Facebook;
using Plugin.FacebookClient;
using Newtonsoft.Json.Linq;
using Hangover.Abstract;

namespace Hangover.Pagine {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_FacebookLoginView : ContentPage {
        public cp_FacebookLoginView() {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            this.doFacebookLogin();
        }


        public async Task doFacebookLogin() {
            PersistanceStorage.PersistanceStorage.statusWrapper status = await PersistanceStorage.PersistanceStorage.Instance.getStatoServizioAsync();
            // When the service reports itself offline, its reason is shown and the page closes
            // before any Facebook request is made.
            if (status.data.online == false) {
                await App.mostraAvviso(status.data.reason);
                 popPagina();
                return;
            }
            try {
                
                //chiedo i permessi
                FacebookResponse<string> response = await CrossFacebookClient.Current.RequestUserDataAsync(Facebook.Facebook.Instance.REQUESTFIELDS, Facebook.Facebook.Instance.PERMISSIONS, FacebookPermissionType.Read);

                // Any status other than Completed, such as a cancel or an error, closes the page
                // without a message.
                if (response.Status != FacebookActionStatus.Completed) {
                    popPagina();
                    return;
                }

                JObject json = JObject.Parse(response.Data);

                // The profile JSON becomes a dictionary, and the email key must exist or the
                // lookup below throws into the catch.
                Dictionary<string, object> downloaded_data = json.ToObject<Dictionary<string, object>>();
                //creazione token
                Facebook.Facebook.Instance.fb_token = new FBToken {
                    token = CrossFacebookClient.Current.ActiveToken,
                    userID = CrossFacebookClient.Current.ActiveUserId,
                    tempo_alla_scadenza = 0.0,
                    data_scadenza = CrossFacebookClient.Current.TokenExpirationDate,
                    email = downloaded_data["email"].ToString()
                };

                // The backend login uses the token that was just stored on the singleton.
                Facebook.Facebook.loginWrapper wrapper = await Facebook.Facebook.Instance.login(Facebook.Facebook.Instance.fb_token.token);
                if (wrapper.isSuccessFull()) {
                    await FinalizzaLoginConFacebookAsync(wrapper.user);
                } else {

                    // This page stays on the stack under the registration page, because the return
                    // skips the final pop.
                    this.RegistrazioneNuovoUtenteConFacebook(downloaded_data);
                    return;
                    
                }

            } catch(Exception error) {
                App.mostraErrore(error.Message);
                this.popPagina();
                return;
            }
          


            // Reached after a successful login only; the catch has popped the page already.
            this.popPagina();
        }

        public async void popPagina() {
            await this.Navigation.PopAsync();
        }

        public async Task RegistrazioneNuovoUtenteConFacebook(Dictionary<string, object> info_user) {
            try {

                await App.dismissAllPopup();
                await this.Navigation.PushAsync(new cp_Registrazione(new Facebook.Facebook.facebookWrapper(info_user)));

            } catch(Exception error) {
                await App.mostraErrore(error.Message);
                this.popPagina();
            }
        }

        /// <summary>
        /// Hides the loading indicator first, then assigns the new TabbedMenu to App.menu and
        /// pushes it as a modal over App.mainPage.
        /// </summary>
        public static async Task FinalizzaLoginConFacebookAsync(Model.Utente user) {
            await App.dismissLoandingIndicator();
            await App.mainPage.Navigation.PushModalAsync(App.menu = new TabbedMenu(user));
        }



    }
}
